/*
 * Builds a coloured mesh that marks each cell set in a payline's mask, sized to 80% of the backing
 * sprite, and can then add grid lines outlining the same cells to a line renderer. Init must run
 * first: it fills m_width, m_height and m_bounds, which AddGrid reads. Cells that touch share
 * vertices through a dictionary keyed by corner position, so the mesh holds one vertex per
 * distinct corner.
 */
using Engine;
using System.Collections.Generic;
using DigitalRuby.FastLineRenderer;
using UnityEngine;

public class AutoPaylineElement : MonoBehaviour
{
    public tk2dTextMesh TextCount;
    public GameObject LayoutRoot;
    public tk2dSlicedSprite Backing;
    /// <summary>
    /// Unit-square corners in the index order that the switch in Init maps onto the two triangles
    /// of a cell.
    /// </summary>
    static readonly Vector3[] corners = {
                                            new Vector3(0, 0), new Vector3(1, 0),
                                            new Vector3(0, 1), new Vector3(1, 1)
                                        };
    /// <summary>
    /// Set in Init; its size is the backing size times 0.8 and AddGrid reads only its size and
    /// extents.
    /// </summary>
    Bounds m_bounds;
    int m_width, m_height;

    /// <summary>
    /// World-space renderer bounds of the backing sprite.
    /// </summary>
    public Bounds Bounds { get { return Backing.GetComponent<MeshRenderer>().bounds; } }

    public void Init(Payline payline, Color color)
    {
        Bounds backingBounds = Util.CalculateBounds(Backing);

        // The mask is indexed column first, so its outer count is the width and the inner count of
        // column 0 is the height.
        m_width = payline.Mask.Count;
        m_height = payline.Mask[0].Count;

        TextCount.text = payline.Index.ToString();

        Mesh mesh = new Mesh();
        LayoutRoot.GetComponent<MeshFilter>().mesh = mesh;
        mesh.name = "Payout " + payline.Index;

        List<Vector3> vertices = new List<Vector3>();
        List<Color> colors = new List<Color>();
        Dictionary<Vector3, int> hash = new Dictionary<Vector3, int>();
        List<Vector2> uvs = new List<Vector2>();
        List<Vector4> tangents = new List<Vector4>();
        List<int> tris = new List<int>();
        Vector4 tangent = new Vector4(1, 0, 0, -1);

        int[] quad = new int[6];

        // Cell size in world units, e.g. a 5 x 3 backing with a 5-column, 3-row mask gives 0.8 x
        // 0.8 cells.
        Vector2 size = new Vector2(backingBounds.size.x / m_width * 0.8f, backingBounds.size.y * 0.8f / m_height);

        // Centre in cell units, e.g. (2.5, 1.5) for 5 x 3, subtracted from each corner so the grid
        // sits around the origin.
        Vector3 center = new Vector3(m_width / 2f, m_height / 2f);
        m_bounds = new Bounds(center, backingBounds.size * 0.8f);
        for (int x = 0; x < m_width; x++)
        {
            for (int y = 0; y < m_height; y++)
            {
                // The row index is flipped, so mask row 0 ends up at the highest y.
                if (!payline.Mask[x][m_height - y - 1])
                    continue;

                for (int i = 0; i < corners.Length; i++)
                {
                    var offset = corners[i] - center;
                    var cornerPos = new Vector3(x, y) + offset;

                    // Keys are whole cell positions minus the centre, so equal corners of
                    // neighbouring cells compare exactly and reuse one vertex.
                    if (!hash.ContainsKey(cornerPos))
                    {
                        hash.Add(cornerPos, vertices.Count);
                        var offsetPos = new Vector3(cornerPos.x * size.x, cornerPos.y * size.y, cornerPos.z);
                        vertices.Add(offsetPos);
                        colors.Add(color);
                        // Because cornerPos is centred, UVs run from -0.5 to 0.5, e.g. x from -2.5
                        // to 2.5 divided by 5.
                        uvs.Add(new Vector2(cornerPos.x / m_width, cornerPos.y / m_height));
                        tangents.Add(tangent);
                    }

                    // Triangles are (0,1),(1,0),(0,0) and (1,1),(1,0),(0,1): both share the same
                    // diagonal and winding, and all six entries are overwritten for each cell.
                    switch (i)
                    {
                        case 0:
                            quad[2] = hash[cornerPos];
                            break;
                        case 1:
                            quad[1] = quad[4] = hash[cornerPos];
                            break;
                        case 2:
                            quad[0] = quad[5] = hash[cornerPos];
                            break;
                        case 3:
                            quad[3] = hash[cornerPos];
                            break;
                    }
                }

                tris.AddRange(quad);
            }
        }

        mesh.vertices = vertices.ToArray();
        mesh.uv = uvs.ToArray();
        mesh.tangents = tangents.ToArray();
        mesh.triangles = tris.ToArray();
        mesh.colors = colors.ToArray();
        mesh.RecalculateNormals();
    }

    /// <summary>
    /// Draws m_width+1 vertical and m_height+1 horizontal lines spanning m_bounds, centred on
    /// LayoutRoot's world position at its depth; cellWidth equals the mesh cell width, e.g. width 5
    /// gives six lines with the last at maxX.
    /// </summary>
    public void AddGrid(FastLineRendererProperties props, FastLineRenderer gridRenderer)
    {
        var rootPos = LayoutRoot.transform.position;
        var depth = rootPos.z;

        Bounds bounds = m_bounds;
        Vector3 size = bounds.size;
        float cellWidth = size.x / m_width;
        float cellHeight = size.y / m_height;
        float maxX = rootPos.x + bounds.extents.x;
        float minX = rootPos.x - bounds.extents.x;
        float maxY = rootPos.y + bounds.extents.y;
        float minY = rootPos.y - bounds.extents.y;

        for (int x = 0; x < (m_width + 1); x++)
        {
            float xPos = x * cellWidth;
            props.Start = new Vector3(minX + xPos, minY, depth);
            props.End = new Vector3(minX + xPos, maxY, depth);
            gridRenderer.AddLine(props, false, false);
        }

        for (int y = 0; y < (m_height + 1); y++)
        {
            float yPos = y * cellHeight;
            props.Start = new Vector3(minX, minY + yPos, depth);
            props.End = new Vector3(maxX, minY + yPos, depth);
            gridRenderer.AddLine(props, true, true);
        }
    }
}
