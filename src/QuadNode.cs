using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Four-way spatial split of a rect. Divide replaces any existing children and leaves m_Contents
/// where it is.
/// </summary>
public class QuadNode
{
    public QuadNode[] m_Children = null;
    public Rect m_Rect;
    public List<GameObject> m_Contents = new List<GameObject>();
    public bool m_Closed = false;
    public int m_TotalNumVerts = 0;

    public void Divide()
    {
        //divide tree into 4 quad nodes
        m_Children = new QuadNode[4];

        float halfWidth = m_Rect.width * .5f;
        float halfHeight = m_Rect.height * .5f;

        m_Children[0] = new QuadNode();
        // Child 0 is the min corner, 1 is shifted in x, 2 in y, 3 in both.
        m_Children[0].m_Rect = new Rect(m_Rect.xMin, m_Rect.yMin, halfWidth, halfHeight);
        m_Children[1] = new QuadNode();
        m_Children[1].m_Rect = new Rect(m_Rect.xMin + halfWidth, m_Rect.yMin, halfWidth, halfHeight);
        m_Children[2] = new QuadNode();
        m_Children[2].m_Rect = new Rect(m_Rect.xMin, m_Rect.yMin + halfHeight, halfWidth, halfHeight);
        m_Children[3] = new QuadNode();
        m_Children[3].m_Rect = new Rect(m_Rect.xMin + halfWidth, m_Rect.yMin + halfHeight, halfWidth, halfHeight);
    }

    public bool Contains(Vector2 point)
    {
        // Min edges are inclusive and max edges exclusive, as in a Rect, so a point on a border
        // between children lies in exactly one of them.
        if (point.x >= m_Rect.xMin && point.x < m_Rect.xMax && point.y >= m_Rect.yMin && point.y < m_Rect.yMax)
            return true;
        else
            return false;
    }
}
