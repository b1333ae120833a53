using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// BlockList : the game board, GameDefine.BlockListWidth x BlockListHeight cells, row 0 at the top.
// A cell's centre is (BlockWidth * x, -BlockHeight * y) from this object, in the parent's space;
// the board's edges are the walls of the balls.
//------------------------------------------------------------------------------
public class BlockList : MonoBehaviour
{
    private const int Width = GameDefine.BlockListWidth;
    private const int Height = GameDefine.BlockListHeight;

    private BlockInfo[,] m_blocks = new BlockInfo[Width, Height];

    // the walls: left and bottom, right and top
    public Vector2 fieldMin { get { return CellPos(0, Height - 1) - new Vector2(GameDefine.BlockWidth, GameDefine.BlockHeight) / 2f; } }
    /// <summary>
    /// Example with origin (0, 0), BlockWidth 100 and 7 columns: the right wall is at 6 * 100 + 50
    /// = 650 and the left one at -50.
    /// </summary>
    public Vector2 fieldMax { get { return CellPos(Width - 1, 0) + new Vector2(GameDefine.BlockWidth, GameDefine.BlockHeight) / 2f; } }

    public List<BlockInfo> GetBlockBoxEnableList(int xMin, int xMax, int yMin, int yMax)
    {
        return GetList(xMin, xMax, yMin, yMax, info => info.block is BlockBox);
    }

    public List<BlockInfo> GetBlockBoxNormalEnableList(int xMin, int xMax, int yMin, int yMax)
    {
        return GetList(xMin, xMax, yMin, yMax, info => info.block is BlockBoxNormal);
    }

    private List<BlockInfo> GetList(int xMin, int xMax, int yMin, int yMax, System.Predicate<BlockInfo> match)
    {
        List<BlockInfo> list = new List<BlockInfo>();
        // The bounds are inclusive and must lie on the board. Rows are read from the top, so the
        // list runs row by row.
        for (int y = yMin; y <= yMax; ++y)
        {
            for (int x = xMin; x <= xMax; ++x)
            {
                if (m_blocks[x, y] != null && match(m_blocks[x, y]))
                {
                    list.Add(m_blocks[x, y]);
                }
            }
        }
        return list;
    }

    // takes the percent of its first duration from the box in the cell
    public void SetBlockDiscountPercent(int x, int y, int percent, bool showEffect = true)
    {
        BlockBox box = m_blocks[x, y] == null ? null : m_blocks[x, y].block as BlockBox;
        if (box != null && percent > 0)
        {
            // Rounded up, so any positive percent takes at least one. Example: initDuration 15 at
            // 20 percent takes 3; at 10 percent, 1.5 becomes 2.
            Discount(box, Mathf.CeilToInt(box.initDuration * percent / 100f), showEffect);
        }
    }

    // takes count from a box's duration (the hit's sound with the effect); at zero the box breaks
    public void Discount(BlockBox box, int count, bool showEffect)
    {
        if (showEffect)
        {
            SoundManager.Inst.PlaySoundBlockHit();
        }
        // Remove destroys the box object before OnBlockBreak, which gets only the BlockInfo with
        // its x and y.
        if (box.Discount(count))
        {
            Remove(box.info.x, box.info.y);
            GameStage.Inst.OnBlockBreak(box.info);
        }
    }

    // a new block of the row's kind in the cell, in place of the one there: a box kind's class is
    // BlockBox<kind> where the game has one, else BlockBoxNormal; an item or a coin is its sprite
    public GameObject ChangeBlock(int x, int y, CSVBlockInfo csv, int initDuration, int duration)
    {
        // The old object is destroyed first; on an empty cell nothing is removed.
        Remove(x, y);
        GameObject go = NGUITools.AddChild(gameObject, csv.prefab);
        Const.BlockType type = (Const.BlockType)csv.blockType;
        bool isBox = Const.Inst.IsBlockBox(type);
        // The enum name must match a class name exactly, for example a Dragon kind to
        // BlockBoxDragon. Otherwise the plain box class is used.
        System.Type component = isBox ? (System.Type.GetType("BlockBox" + type) ?? typeof(BlockBoxNormal)) : typeof(UISprite);
        // The prefab must carry that component, because block is cast and used right after.
        BlockInfo info = new BlockInfo { x = x, y = y, csv = csv, block = (MonoBehaviour)go.GetComponent(component) };
        m_blocks[x, y] = info;
        SetPosition(info);
        if (isBox)
        {
            ((BlockBox)info.block).Init(info, initDuration, duration);
        }
        else
        {
            ((UISprite)info.block).spriteName = csv.name;
        }
        return go;
    }

    public void Remove(int x, int y)
    {
        if (m_blocks[x, y] != null)
        {
            NGUITools.Destroy(m_blocks[x, y].block.gameObject);
            m_blocks[x, y] = null;
        }
    }

    // removes the blocks from row yMin down
    public void Clear(int yMin)
    {
        for (int y = yMin; y < Height; ++y)
        {
            for (int x = 0; x < Width; ++x)
            {
                Remove(x, y);
            }
        }
    }

    // every block one row down; what was in the bottom row goes
    public void MoveDown()
    {
        // The bottom row is cleared first so its objects are destroyed, not just overwritten.
        Clear(Height - 1);
        // Going from the bottom up, each row moves into a cell that was just emptied.
        for (int y = Height - 1; y > 0; --y)
        {
            for (int x = 0; x < Width; ++x)
            {
                m_blocks[x, y] = m_blocks[x, y - 1];
                m_blocks[x, y - 1] = null;
                if (m_blocks[x, y] != null)
                {
                    m_blocks[x, y].y = y;
                    SetPosition(m_blocks[x, y]);
                }
            }
        }
    }

    private Vector2 CellPos(int x, int y)
    {
        return (Vector2)transform.localPosition + new Vector2(GameDefine.BlockWidth * x, -GameDefine.BlockHeight * y);
    }

    private void SetPosition(BlockInfo info)
    {
        // The block is a child of this object, so its position leaves out this object's own
        // offset, which CellPos adds for the parent's space.
        info.block.transform.localPosition = new Vector3(GameDefine.BlockWidth * info.x, -GameDefine.BlockHeight * info.y, 0f);
        info.block.name = string.Format("{0}_{1}_{2}", info.csv.name, info.x, info.y);
    }

    // A ball at pos (in the parent's space) bounces off the side and top walls and the first box it overlaps,
    // which takes the hit; it takes the items it overlaps. True when it bounced.
    public bool Collide(ref Vector2 pos, ref Vector2 velocity, float radius)
    {
        Vector2 min = fieldMin, max = fieldMax;
        bool bounce = false;
        // A wall flips the ball only when it moves toward that wall, so a ball already turned is
        // not flipped back. There is no bottom wall.
        if ((pos.x - radius < min.x && velocity.x < 0f) || (pos.x + radius > max.x && velocity.x > 0f))
        {
            velocity.x = -velocity.x;
            bounce = true;
        }
        if (pos.y + radius > max.y && velocity.y > 0f)
        {
            velocity.y = -velocity.y;
            bounce = true;
        }
        pos.x = Mathf.Clamp(pos.x, min.x + radius, max.x - radius);
        // y is capped only from above, so a ball may pass the bottom.
        pos.y = Mathf.Min(pos.y, max.y - radius);

        Vector2 origin = transform.localPosition;
        // Example with origin (0, 0) and BlockWidth 100: pos.x 240 gives 2.4, which rounds to cell
        // 2.
        int cellX = Mathf.RoundToInt((pos.x - origin.x) / GameDefine.BlockWidth);
        int cellY = Mathf.RoundToInt((origin.y - pos.y) / GameDefine.BlockHeight);
        // Only the 3 x 3 cells around the ball's cell are tested, clamped to the board.
        for (int y = Mathf.Max(cellY - 1, 0); y <= Mathf.Min(cellY + 1, Height - 1); ++y)
        {
            for (int x = Mathf.Max(cellX - 1, 0); x <= Mathf.Min(cellX + 1, Width - 1); ++x)
            {
                BlockInfo info = m_blocks[x, y];
                if (info == null)
                {
                    continue;
                }
                bool inside;
                Vector2 nearest = NearestPoint(Shape(info), pos, out inside);
                // A ball whose centre is inside the shape collides whatever its radius.
                if (!inside && (pos - nearest).sqrMagnitude >= radius * radius)
                {
                    continue;
                }
                BlockBox box = info.block as BlockBox;
                if (box == null)
                {
                    // Items and coins are taken and the search goes on, so one step can take
                    // several.
                    Remove(x, y);
                    GameStage.Inst.OnBlockBreak(info);
                    continue;
                }
                // Both cases point from the outline toward the outside, so the ball is set just
                // outside the box.
                Vector2 normal = (inside ? nearest - pos : pos - nearest).normalized;
                pos = nearest + normal * radius;
                float dot = Vector2.Dot(velocity, normal);
                // Only a ball moving into the box reflects and hits it; one already leaving is
                // only pushed out. At most one box takes a hit per step.
                if (dot < 0f)
                {
                    velocity = velocity - normal * (2f * dot);
                    // in a Rocket's turn a hit takes its Param01 percent of one
                    CSVSkillInfo skill = GameStage.Inst.csvSkillInfo;
                    // For example, Param01 250 gives 3 and Param01 100 gives 1.
                    Discount(box, skill.skillType == (int)Const.SkillType.Rocket ? Mathf.CeilToInt(skill.param[(int)CSVSkillInfo.Param.Param01].Data / 100f) : 1, true);
                    return true;
                }
            }
        }
        return bounce;
    }

    // the block's outline, counter-clockwise: its cell, or a triangle with the right angle in the corner
    // of its blockIndex (left top, right top, right bottom, left bottom)
    private Vector2[] Shape(BlockInfo info)
    {
        Vector2 c = CellPos(info.x, info.y);
        float w = GameDefine.BlockWidth / 2f, h = GameDefine.BlockHeight / 2f;
        // The cell's corners counter-clockwise: left bottom, right bottom, right top, left top.
        Vector2[] cell = { c + new Vector2(-w, -h), c + new Vector2(w, -h), c + new Vector2(w, h), c + new Vector2(-w, h) };
        if (info.csv.blockType != (int)Const.BlockType.Triangle)
        {
            return cell;
        }
        // blockIndex 0 to 3 picks the corner 3, 2, 1, 0. For example, blockIndex 1 gives the right
        // top corner and the triangle cell[1], cell[2], cell[3], still counter-clockwise.
        int corner = 3 - info.csv.blockIndex % 4;
        return new[] { cell[(corner + 3) % 4], cell[corner], cell[(corner + 1) % 4] };
    }

    // the point of the outline nearest to pos, and whether pos is inside it
    private static Vector2 NearestPoint(Vector2[] shape, Vector2 pos, out bool inside)
    {
        inside = true;
        Vector2 nearest = pos;
        float best = float.MaxValue;
        for (int i = 0; i < shape.Length; ++i)
        {
            Vector2 a = shape[i], edge = shape[(i + 1) % shape.Length] - a;
            // The cross product of the edge with a to pos is not negative on every edge only when
            // pos is inside a counter-clockwise outline; a point on an edge counts as inside.
            inside &= edge.x * (pos.y - a.y) - edge.y * (pos.x - a.x) >= 0f;
            // pos is projected on the edge and clamped to its ends.
            Vector2 p = a + edge * Mathf.Clamp01(Vector2.Dot(pos - a, edge) / edge.sqrMagnitude);
            if ((pos - p).sqrMagnitude < best)
            {
                best = (pos - p).sqrMagnitude;
                nearest = p;
            }
        }
        return nearest;
    }
}
