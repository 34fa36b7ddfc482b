/*
 * Arranges the shop blisters in a grid in world space and renders them into a texture through a
 * child camera. It then lays a grid of UI buttons over that image, scaled from world units to
 * canvas units, so each button selects its blister's cell. While the shop is up, mouse drags and
 * scroll motion push the sausage heads. The three setup methods must run in order: positions
 * first, because they fill blisters, bounds and cellSize, which the others read.
 */
using System.Collections;
using System.Collections.Generic;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI;

public class ShopBlisterContainer : MonoBehaviour
{
    public Vector2 spacing = new Vector2(0.5f, 0.5f);
    public ScrollRect destinationScrollView;
    public Button hiddenSkinButtonPrefab;
    public GridLayoutGroup destinationLayout;
    public float margin = 0.5f;
    public int rowCapacity = 3;
    [ReadOnly] public Bounds bounds;
    /// <summary>
    /// Size of a packaging sprite; after layout it holds the last blister's size.
    /// </summary>
    [ReadOnly] public Vector2 cellSize;

    private Camera renderCamera;
    private ShopBlister[] blisters;
    private SausageFlip.SausageDash[] sausages;
    private Vector3 lastPos;

    public IEnumerator Start()
    {
        // The sausages only exist once the shop is built, and Update skips its work until this is
        // set.
        yield return new WaitUntil(() => PhysicsShopManager.isBuilt);
        sausages = GetComponentsInChildren<SausageFlip.SausageDash>();
    }

    public void UpdateChildrenPositions()
    {
        blisters = GetComponentsInChildren<ShopBlister>();

        // Bounds start at the container's position, so the origin is always inside them.
        var min = transform.position;
        var max = transform.position;

        for (var i = 0; i < blisters.Length; i++)
        {
            // With rowCapacity 3, index 4 lands at column 1, row 1.
            var column = i % rowCapacity;
            var row = Mathf.FloorToInt(i / rowCapacity);

            var blister = blisters[i];
            var sr = blister.packagingBack.GetComponent<Renderer>();

            cellSize = sr.bounds.size;

            // With width 2, height 3 and spacing 0.5, column 1 and row 1 give x = 1 + 2 + 0.5 =
            // 3.5 and y = 3 + 0.5 = 3.5.
            var position = new Vector2(sr.bounds.size.x / 2f + column * sr.bounds.size.x + spacing.x * column, row * sr.bounds.size.y + spacing.y * row);

            // y is negated so rows run downward from the container.
            blister.transform.localPosition = new Vector3(position.x, -position.y);

            min = Vector3.Min(sr.bounds.min, min);
            max = Vector3.Max(sr.bounds.max, max);

            // The spring's connected anchor is one packaging height below the blister.
            var anchor = blister.transform.position + Vector3.down * sr.bounds.size.y;

            var joint = blister.GetComponent<SpringJoint2D>();
            joint.connectedAnchor = anchor;
        }

        // Adds the margin on every side: the size grows by twice the margin.
        bounds = new Bounds((min + max) / 2, max - min + (Vector3.one * margin * 2));
    }

    public void SetupRenderTexture()
    {
        renderCamera = GetComponentInChildren<Camera>();

        // Matches the texture's aspect ratio to the bounds: a 1080-pixel screen and bounds of 10
        // by 15 give scale 108 and a 1620-pixel height.
        var scale = Screen.width / bounds.size.x;

        renderCamera.targetTexture.width = Screen.width;
        renderCamera.targetTexture.height = Mathf.RoundToInt(bounds.size.y * scale);

        // Half the height, so the orthographic view spans exactly the bounds vertically.
        renderCamera.orthographicSize = bounds.size.y / 2;
        // Placed one unit back along z, at the centre of the bounds.
        renderCamera.transform.position = bounds.center - Vector3.forward;
    }

    public void SetupButtons()
    {
        if (destinationLayout == null) return;

        var canvas = destinationLayout.GetComponentInParent<Canvas>();
        var canvasSize = canvas.GetComponent<RectTransform>().rect.size;

        // Converts world units to canvas units: a 1080-wide canvas and 10-wide bounds give scale
        // 108, so a margin of 0.5 becomes 54 units of padding.
        var scale = canvasSize.x / bounds.size.x;
        var padding = Mathf.FloorToInt(margin * scale);

        destinationLayout.spacing = spacing * scale;
        destinationLayout.padding = new RectOffset(padding, padding, padding, padding);

        destinationLayout.cellSize = cellSize * scale;

        foreach (var blister in blisters)
        {
            // One button per blister, in the same order as the grid, so each button covers its
            // blister in the rendered image.
            var button = Instantiate(hiddenSkinButtonPrefab, Vector2.zero, Quaternion.identity, destinationLayout.transform);

            blister.GetComponent<PhysicsPlayerCell>().button = button;
            button.onClick.AddListener(() =>
            {
                // Reads the cell at click time, after ShopBlister.Start has set it.
                blister.cell.Select();
            });
        }
    }

    void Update()
    {
        if (sausages == null) return;
        if (Input.GetMouseButtonDown(0))
        {
            lastPos = Input.mousePosition;
        }
        if (Input.GetMouseButton(0))
        {
            // The mouse movement since the last frame, in screen pixels and tripled, is applied as
            // a force on every sausage head while the button is held.
            var force = (Input.mousePosition - lastPos) * 3;

            foreach (var sausage in sausages)
            {
                sausage.head.AddForce(force, ForceMode2D.Force);
            }

            lastPos = Input.mousePosition;
        }

        if (destinationScrollView.velocity == Vector2.zero) return;

        foreach (var sausage in sausages)
        {
            // Scrolling pushes the heads against the scroll direction, at one twenty-fifth of the
            // scroll velocity.
            sausage.head.AddForce(-destinationScrollView.velocity / 25, ForceMode2D.Force);
        }
    }

    public void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(bounds.center, bounds.size);
    }

    /// <summary>
    /// Re-runs the layout in the editor whenever values change.
    /// </summary>
    public void OnValidate()
    {
        UpdateChildrenPositions();
    }
}
