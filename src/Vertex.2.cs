/*
 * Cells for the level grids: a plain cell, a wall, a hole linked to a target hole, and a
 * transparent cell. Cells compare and hash by integer position alone, so any two cells on the same
 * spot are equal whatever their type or ID. Walls and transparent cells are never reachable; other
 * cells are reachable only from a neighbour directly beside them.
 */
using System;
using UnityEngine;

public class Vertex : IEquatable<Vertex>
{
    public int id;
    public Vector2 position;
    public Vertex()
    {

    }

    /// <summary>
    /// 从from的位置能否到达该位置
    /// </summary>
    /// <param name="from"></param>
    /// <returns></returns>
    public virtual bool isReachableFrom(Vertex from)
    {
        // Reachable means a Manhattan distance of exactly 1, so diagonal cells and the cell itself
        // do not count.
        if (Math.Abs(position.getIntX() - from.position.getIntX()) + Math.Abs(position.getIntY() - from.position.getIntY()) == 1)
        {
            return true;
        }
        return false;
    }

    public override bool Equals(object obj)
    {
        if (obj == null)
        {
            return false;
        }

        Vertex objAsPart = obj as Vertex;
        if (objAsPart == null)
        {
            return false;
        }
        else
        {
            return (objAsPart.position.getIntX() == position.getIntX()) && (objAsPart.position.getIntY() == position.getIntY());
        }
    }

    public override int GetHashCode()
    {
        // For example, (3,7) hashes to 3007; values stay distinct while y is between 0 and 999.
        return position.getIntX() * 1000 + position.getIntY();
    }

    public bool Equals(Vertex other)
    {
        if (other == null)
        {
            return false;
        }
        else
        {
            return (other.position.getIntX() == position.getIntX()) && (other.position.getIntY() == position.getIntY());
        }
    }

    public virtual Vertex clone()
    {
        // A clone keeps the ID and position; subclasses override clone to keep their own type.
        Vertex result = new Vertex();
        result.id = id;
        result.position = new Vector2(position.x, position.y);
        return result;
    }

}

/// <summary>
/// 墙
/// </summary>
public class VertexBlock : Vertex
{
    public VertexBlock() : base()
    {

    }

    public override bool isReachableFrom(Vertex from)
    {
        return false;
    }

    public override Vertex clone()
    {
        VertexBlock result = new VertexBlock();
        result.id = id;
        result.position = new Vector2(position.x, position.y);
        return result;
    }
}

/// <summary>
/// 坑
/// </summary>
public class VertexHole : Vertex
{
    public VertexHole target;
    public VertexHole() : base()
    {

    }

    public override Vertex clone()
    {
        VertexHole result = new VertexHole();
        result.id = id;
        result.position = new Vector2(position.x, position.y);
        // The linked target hole is shared, not cloned.
        result.target = target;
        return result;
    }
}

/// <summary>
/// 不透明顶点
/// </summary>
public class VertexTransparent:Vertex
{
    public VertexTransparent() : base()
    {

    }

    public override bool isReachableFrom(Vertex from)
    {
        // Like walls, transparent cells can never be entered.
        return false;
    }

    public override Vertex clone()
    {
        VertexTransparent result = new VertexTransparent();
        result.id = id;
        result.position = new Vector2(position.x, position.y);
        return result;
    }
}
