/*
 * Each position maps to a cell by scaling its offset from the bounds' corner onto the grid and
 * clamping. Items are stored in per-cell lists keyed by column + row * cellsPerSide. Point calls
 * touch one cell; rectangle calls walk every cell between the rectangle's corner cells, reading
 * the rect's y as the z axis. Clear drops all lists, so the grid can be refilled from scratch.
 */
using System.Collections.Generic;
using UnityEngine;

// Items sorted into a square grid over an area (2^depth cells a side), found again by point or by rectangle.
// Cells are made when first filled. Items inserted by rectangle go into every cell they overlap; a grid that
// keeps results unique reports such an item once per query.
public class SpatialGrid<T>
{
    private readonly Rect m_bounds;
    private readonly int m_cellsPerSide;
    private readonly int m_cellCapacity;
    private readonly bool m_uniqueResults;
    private readonly Dictionary<int, List<T>> m_cells = new Dictionary<int, List<T>>();

    public SpatialGrid(Rect bounds, int depth, int cellCapacity, bool uniqueResults)
    {
        m_bounds = bounds;
        // A depth of 3 gives 8 cells a side, 64 cells in all.
        m_cellsPerSide = 1 << depth;
        m_cellCapacity = cellCapacity;
        m_uniqueResults = uniqueResults;
    }

    public void Clear()
    {
        m_cells.Clear();
    }

    public void Insert(float x, float z, T item)
    {
        Add(Column(x) + Row(z) * m_cellsPerSide, item);
    }

    public void Insert(Rect area, T item)
    {
        for (int row = Row(area.yMin); row <= Row(area.yMax); row++)
        {
            for (int column = Column(area.xMin); column <= Column(area.xMax); column++)
            {
                Add(column + row * m_cellsPerSide, item);
            }
        }
    }

    public void Query(float x, float z, ref List<T> results)
    {
        List<T> cell;
        if (m_cells.TryGetValue(Column(x) + Row(z) * m_cellsPerSide, out cell))
        {
            results.AddRange(cell);
        }
    }

    public void Query(Rect area, ref List<T> results)
    {
        int first = results.Count;
        for (int row = Row(area.yMin); row <= Row(area.yMax); row++)
        {
            for (int column = Column(area.xMin); column <= Column(area.xMax); column++)
            {
                List<T> cell;
                if (!m_cells.TryGetValue(column + row * m_cellsPerSide, out cell))
                {
                    continue;
                }
                foreach (T item in cell)
                {
                    // The duplicate scan starts at first, so only items this call added are
                    // checked and earlier contents of results are left as they are; each check is
                    // a linear search.
                    if (!m_uniqueResults || results.IndexOf(item, first) < 0)
                    {
                        results.Add(item);
                    }
                }
            }
        }
    }

    private void Add(int cellIndex, T item)
    {
        List<T> cell;
        if (!m_cells.TryGetValue(cellIndex, out cell))
        {
            // cellCapacity is only the starting capacity; a cell grows past it.
            cell = new List<T>(m_cellCapacity);
            m_cells.Add(cellIndex, cell);
        }
        cell.Add(item);
    }

    private int Column(float x)
    {
        // Positions outside the bounds clamp to the edge cells. Example: xMin 0, width 100, 4
        // cells a side: x 60 gives floor(2.4) = 2, and x 150 gives 6, clamped to 3.
        return Mathf.Clamp(Mathf.FloorToInt((x - m_bounds.xMin) / m_bounds.width * m_cellsPerSide), 0, m_cellsPerSide - 1);
    }

    private int Row(float z)
    {
        return Mathf.Clamp(Mathf.FloorToInt((z - m_bounds.yMin) / m_bounds.height * m_cellsPerSide), 0, m_cellsPerSide - 1);
    }
}
