/*
 * Turns a room's decoration plan until its items clear the doors, and pushes items out when no
 * turn does. AKeyObscuredProc drives it: on each pass DoorBeObscured re-centers every bounded
 * item's area at its current position and sums its overlap with a zone in front of each door of
 * type below 10 on the room's wall faces. While something overlaps, the plan is rotated and the
 * method recurses, keeping in curminoverlap and minoverlaptime the pass with the least overlap.
 * After the fourth rotation it resets decorateangle, rotates toward that pass, and AvoidDoor moves
 * the remaining blockers.
 */
using System.Collections.Generic;
using UnityEngine;
using House.Wall;
using XM;
using WELDAREX.Extand;

class AKeyDecorate
{
    Room room;

    /// <summary>
    /// Set by DoorBeObscured when any item meets a door zone; only AKeyObscuredProc clears it, just
    /// before rotating again.
    /// </summary>
    bool DoorObscured = false;
    int minoverlaptime;

    /// <summary>
    /// Summed AABB1 overlap of all items against door zones for the current pass; it is read only
    /// when comparing passes.
    /// </summary>
    float minoverlap;
    /// <summary>
    /// Smallest minoverlap seen in the current search; 1000 is the starting value, so a first
    /// measured overlap below it is recorded. Ties keep the earlier pass because the comparison is
    /// strict.
    /// </summary>
    float curminoverlap = 1000;

    public AKeyDecorate()
    {
    }

    /// <summary>
    /// The parameterless constructor leaves room null, and AKeyObscuredProc reads room on every
    /// pass, so this constructor is the one to use before running it.
    /// </summary>
    public AKeyDecorate(Room rm)
    {
        this.room = rm;
    }

    /// <summary>
    /// Recursive: each call where something is obscured rotates once. Past three rotations, the
    /// angle is reset. If a door is still blocked, the plan is rotated back (minoverlaptime-1) times
    /// to reach the best angle, then items are pushed out.
    /// </summary>
    public void AKeyObscuredProc(int rotatetimes)
    {
        // Measure first, so that DoorObscured and minoverlap describe the plan at its present
        // rotation before any branch reads them.
        DoorBeObscured();

        if (rotatetimes > 3)
        {
            rotatetimes = 0;
            room.decorateplan.decorateangle = 0;
            if (DoorObscured)
            {
                for (int i = 0; i < minoverlaptime - 1; i++)
                {
                    room.decorateplan.DecorateRotate();
                }
                AvoidDoor();
            }

            // Clear the search record so the next top-level call starts fresh.
            curminoverlap = 1000;
            minoverlaptime = 0;
        }
        else
        {
            if (DoorObscured)
            {
                rotatetimes++;
                DoorObscured = false;

                // The overlap just measured belongs to the rotation count before the increment, so
                // rotating minoverlaptime-1 times from angle 0 recreates it: a best overlap
                // measured after two rotations stores 3, and the loop above rotates twice.
                if (minoverlap < curminoverlap)
                {
                    curminoverlap = minoverlap;
                    minoverlaptime = rotatetimes;
                }

                // Rotate and re-measure recursively; the depth is bounded because rotatetimes
                // grows by one per call and the other branch stops once it passes 3.
                room.decorateplan.DecorateRotate();
                AKeyObscuredProc(rotatetimes);
            }
            else
            {
                // No item blocks a door at this rotation, so the arrangement is kept and the
                // search record is cleared.
                rotatetimes = 0;
                room.decorateplan.decorateangle = 0;
                curminoverlap = 1000;
                minoverlaptime = 0;
            }
        }
     }

    /// <summary>
    /// 门区域重叠检测 = 计算模型与门口区域之间是否相交
    /// </summary>
    void DoorBeObscured()
    {
        // Start the sum at zero so each pass measures only the current rotation.
        minoverlap = 0;

        foreach (DecorateItem item in room.decorateplan.decorateitems)
        {
            DoorBeObscured(item,item.itemgameobj.transform.position);
        }
    }

    /// <summary>
    /// 门区域重叠检测:假定方案不存在门洞区域，只需检测是否与普通门洞重叠
    /// </summary>
    Area DoorBeObscured(DecorateItem item,Vector3 pos)
    {
        // Items without IBoundsArea have no area to test and count as not blocking.
        if (item is IBoundsArea == false)
            return null;

        //物体出随机旋转、出重叠时可能会存在旋转后bounds 不是起始位置下的bounds 
        ((IBoundsArea)item).InitBounds(pos);
        // Receives the door zone that was hit, and this becomes the return value; on a miss it is
        // replaced by null so callers can test for null.
        Area doorarea;
        if (IsInDoorArea(((IBoundsArea)item).area, out doorarea))
        {
            DoorObscured = true;
            float ol = AABB1(((IBoundsArea)item).area, doorarea);
            minoverlap += ol;
        }
        else
        {
            doorarea = null;
        }

        return doorarea;
    }

    /// <summary>
    /// Checks every wall face of the room and stops at the first door zone the item meets. Each
    /// face's ownwall must be a WinDoorWall, since the explicit cast throws otherwise. On false,
    /// _doorarea holds a fresh Area rather than a hit.
    /// </summary>
    bool IsInDoorArea(Area itemarea, out Area _doorarea)
    {
        _doorarea = new Area();

        foreach (WallFace wf in room.WallFaces)
        {
            WinDoorWall ww = (WinDoorWall)(wf.ownwall);

            List<DoorWay> doors;
            room.decorateplan.GetDoors(ww, out doors);

            if (DoorAreaDetection1(doors, wf.Normal, itemarea, out _doorarea))
            {
                return true;
            }
        }

        return false;
    }

    bool DoorAreaDetection1(List<DoorWay> doors, Vector3 normal, Area itemarea, out Area _doorarea)
    {
        _doorarea = new Area();

        foreach (DoorWay door in doors)
        {
            // Only door types whose integer value is below 10 get a zone; other doors are ignored.
            if ((int)door.doortype < 10)
            {
                // The zone is centered half a door width along the wall face normal from doorpos,
                // so it sits in front of the door: a door at (2,0,0) with width 0.9 and normal
                // (0,0,1) gives center (2,0,0.45).
                Vector3 center = door.doorpos + normal * door.doorwidth * 0.5f;
                Area doorarea = new Area(center, door.doorwidth, door.doorwidth, 0);
                if (AABB(doorarea, itemarea))
                {
                    _doorarea = doorarea;
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Re-tests each bounded item at its current position and moves only those still inside a door
    /// zone. Each DoorBeObscured call here also adds to minoverlap and may set DoorObscured.
    /// </summary>
    void AvoidDoor()
    {
        foreach (DecorateItem item in room.decorateplan.decorateitems)
        {
            if (item is IBoundsArea == false)
                continue;

            Vector3 itempos = item.itemgameobj.transform.position;
            Area doorarea = DoorBeObscured(item, itempos);

            if(doorarea!=null)
            {
                item.itemgameobj.transform.position = GetInsideops(itempos, doorarea, ((IBoundsArea)item).area);
            }
        }
    }

    /// <summary>
    /// Moves pos just outside area1, the door zone, given the item's area2. If the offset from the
    /// door center, less half the item size, lies within half the door size, the offset's angle to
    /// +x picks the axis, and that coordinate becomes plus or minus half the summed sizes. Example:
    /// a zone at the origin sized 1 by 1 and an item sized 0.6 by 0.4 at (0.3,0,0.1) give an angle
    /// of about 18 degrees, so x becomes 0.8 and the result is (0.8,0,0.1).
    /// </summary>
    Vector3 GetInsideops(Vector3 pos, Area area1, Area area2)
    {
        Vector3 centerverpos = pos - area1._center;
        Vector3 dif = centerverpos.Abs() - area2._size * 0.5f;
        Vector3 posscale = (area1._size+area2._size) * 0.5f;

        if (dif.x < area1._size.x * 0.5f && dif.z < area1._size.z * 0.5f)
        {
            // Vector3.Angle is unsigned, from 0 to 180, so the signs of x and z below choose the
            // direction; an angle of exactly 45 or 135 pushes on both axes.
            float tempangle = Vector3.Angle(centerverpos, Vector3.right);
            if (tempangle == 45 || tempangle == 135)
            {
                if (centerverpos.x > 0)
                {
                    centerverpos.x = posscale.x;
                }
                else
                {
                    centerverpos.x = -posscale.x;
                }

                if (centerverpos.z > 0)
                {
                    centerverpos.z = posscale.z;
                }
                else
                {
                    centerverpos.z = -posscale.z;
                }
            }
            else if (tempangle < 45 || tempangle > 135)
            {
                if (centerverpos.x > 0)
                {
                    centerverpos.x = posscale.x;
                }
                else
                {
                    centerverpos.x = -posscale.x;
                }
            }
            else
            {
                if (centerverpos.z > 0)
                {
                    centerverpos.z = posscale.z;
                }
                else
                {
                    centerverpos.z = -posscale.z;
                }
            }
            
        }

        // y is carried through unchanged, so only x and z move.
        return centerverpos+area1._center;
    }

    /// <summary>
    /// Strict overlap test on x and z using half the summed widths and heights; edges that only
    /// touch do not count.
    /// </summary>
    bool AABB(Area area1, Area area2)
    {
        Vector3 subcen = area2._center - area1._center;
        float v3xsize = (area1._width+area2._width) * 0.5f;
        float v3zsize = (area1._height + area2._height) * 0.5f;

        if (Mathf.Abs(subcen.x) < v3xsize && Mathf.Abs(subcen.z) < v3zsize)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Same test as AABB, but it returns the product of each axis's penetration depth, each halved:
    /// two 1 by 1 areas offset by 0.5 on x and z give 0.25 times 0.25, which is 0.0625.
    /// </summary>
    float AABB1(Area area1, Area area2)
    {
        Vector3 subcen = area2._center - area1._center;
        float v3xsize = (area1._width + area2._width) * 0.5f;
        float v3zsize = (area1._height + area2._height) * 0.5f;

        if (Mathf.Abs(subcen.x) < v3xsize && Mathf.Abs(subcen.z) < v3zsize)
        {
            return (v3xsize- Mathf.Abs(subcen.x))*0.5f*(v3zsize - Mathf.Abs(subcen.z)) * 0.5f;
        }
        return 0;
    }
}
