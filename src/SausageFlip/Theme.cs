/*
 * Asset type, made from the create menu, that holds the colours and background pattern sprite of
 * one theme.
 */
namespace SausageFlip
{
    using UnityEngine;

    [CreateAssetMenu(menuName = "SausageFlip/Theme", fileName = "NewTheme")]
    public class Theme : ScriptableObject
    {
        public Color backgroundColor;
        public Color backgroundElementsColor;
        public Color stickyGPEColor;
        public Color bouncyGPEColor;
        public Sprite backgroundPattern;
    }
}
