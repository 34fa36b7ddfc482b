/*
 * Applies a colour theme to the scene: the camera background, the materials for background
 * elements, sticky blocks and circles and bouncy pieces, and the background pattern sprite. The
 * materials are shared assets, so one SetTheme call recolours every renderer that uses them. On
 * wake it switches two of these materials to the Sprites/Default shader if the device does not
 * support their own shader.
 */
using NaughtyAttributes;
using UnityEngine;
  
namespace SausageFlip
{
    public class ColorController : Singleton<ColorController>
    {
        #region Inspector

        [Header("References"), Space(8)]
        [SerializeField] private Material backgroundElementsMaterial;
        [SerializeField] private Material stickyGPEBlockMaterial;
        [SerializeField] private Material stickyGPECircleMaterial;
        [SerializeField] private Material bouncyGPEMaterial;
        [SerializeField] private new Camera camera;
        [SerializeField] private SpriteRenderer backgroundPattern;
        [ReorderableList] public System.Collections.Generic.List<Theme> themes;

        [Space(8), Header("Debug"), Space(8)]
        [SerializeField] private bool useDebugTheme;
        [ShowIf("useDebugTheme")]
        [SerializeField] private Theme debugTheme;

        [ReadOnly] private Theme currentTheme;

        #endregion

        private bool shadersSupported = true;

        public override void Awake()
        {
            base.Awake();

            ForceShaderSupport(stickyGPEBlockMaterial);
            ForceShaderSupport(bouncyGPEMaterial);
        }

        public void ForceShaderSupport(Material mat)
        {
            if(!mat.shader.isSupported)
            {
                mat.shader = Shader.Find("Sprites/Default");
            }
        }

        public void SetTheme(Theme theme)
        {
            // With the debug toggle on and a debug theme assigned, that debug theme replaces every
            // requested theme.
            if(useDebugTheme && debugTheme != null)
            {
                theme = debugTheme;
            }

            currentTheme = theme;
            
            camera.backgroundColor = theme.backgroundColor;

            backgroundElementsMaterial.SetColor("_Color", theme.backgroundElementsColor);

            Color stickyColor = theme.stickyGPEColor;
            // Blocks and circles take one shared sticky colour, so both shapes match.
            stickyGPEBlockMaterial.SetColor("_Color", stickyColor);
            stickyGPECircleMaterial.SetColor("_Color", stickyColor);

            bouncyGPEMaterial.SetColor("_Color", theme.bouncyGPEColor);

            backgroundPattern.sprite = theme.backgroundPattern;
        }
    }
}
