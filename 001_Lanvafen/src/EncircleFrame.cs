/*
 * Finds how far an object's footprint reaches within an outline made of axis-aligned 2D sides
 * (Map_Side). Init sorts the outline sides into horizontal ones (sideangle 0) and all others
 * (vertical). BoundBoxInit builds probe sides from a collider's footprint and stores them in
 * boxsides. GetBound then scans outward from each probe in both directions across the parallel
 * sides and takes the nearest one that overlaps the probe. It returns the midpoint and the extent
 * of the coordinates found. The side lists are filled only by Init, and with empty lists every
 * scan yields 0.
 */
using System.Collections.Generic;
using UnityEngine;
using WELDAREX.Extand;
public class EncircleFrame
{
    /// <summary>
    /// Probe sides from the last BoundBoxInit call; GetBound reads them, not the outline.
    /// </summary>
    public List<Map_Side> boxsides = new List<Map_Side>();
    /// <summary>
    /// u2d and d2u sort and scan on a side's y, while r2l and l2r use its x. After sorting, u2d
    /// finds the nearest side below the probe, d2u the nearest above, r2l the nearest to the left
    /// and l2r the nearest to the right.
    /// </summary>
    enum scandir
    {
        u2d,
        d2u,
        r2l,
        l2r,
    }
    List<Map_Side> vsides = new List<Map_Side>();
    List<Map_Side> hsides = new List<Map_Side>();
    List<Map_Side> Sides = new List<Map_Side>();

    public void Init()
    {
        SidesClasssify();
    }
    public void Init(List<Map_Side> _sides)
    {
        Sides = _sides;
        SidesClasssify();
    }
    /// <summary>
    /// p selects the probe shape. 0 gives the four edges of the footprint rectangle with sideid 1
    /// to 4. 1 gives two centre lines crossing the footprint, one along x (angle 0) and one along z
    /// (angle 90). 2 is like 0 but may flatten a thin footprint. Any other p returns an empty list
    /// and empties boxsides.
    /// </summary>
    public List<Map_Side> BoundBoxInit(GameObject target, int p)
    {
        List<Map_Side> tempborderlines = new List<Map_Side>();
        Vector3 bounds = target.GetComponent<Collider>().bounds.size;
        Vector3 boundsini = bounds * 0.5f;
        Vector3 centerpos = target.GetComponent<Collider>().bounds.center;
        centerpos.y -= bounds.y * 0.5f;
        Vector3 coord = new Vector3(1, 1, 1);
        if (p == 0)
        {
            boundsini.y = 0;
            for (int i = 0; i < 4; i++)
            {
                float angle = i * 90 * Mathf.Deg2Rad;
                Vector3 v1 = (boundsini).Mul(coord.Rotate(angle));
                Vector3 v2 = (boundsini).Mul(coord.Rotate(angle - Mathf.PI / 2));
                // ((i + 1) % 2) × 90 alternates the angle: i = 0 gives 90, i = 1 gives 0, i = 2
                // gives 90 and i = 3 gives 0.
                Map_Side ms = new Map_Side((v1 + centerpos).V3TV2(), (v2 + centerpos).V3TV2(), ((i + 1) % 2) * 90, 1);
                ms.sideid = i + 1;
                tempborderlines.Add(ms);
            }
        }
        else if (p == 1)
        {
            boundsini.y = 0;
            Vector3 v1 = new Vector3(-boundsini.x, 0, 0);
            Vector3 v2 = new Vector3(boundsini.x, 0, 0);
            Map_Side ms = new Map_Side((v1 + centerpos).V3TV2(), (v2 + centerpos).V3TV2(), 0, 1);
            tempborderlines.Add(ms);

            v1 = new Vector3(0, 0, -boundsini.z);
            v2 = new Vector3(0, 0, boundsini.z);
            ms = new Map_Side((v1 + centerpos).V3TV2(), (v2 + centerpos).V3TV2(), 90, 1);
            tempborderlines.Add(ms);
        }
        else if (p == 2)
        {
            // x is checked first, so when both extents are at most 0.5 only the x half-size
            // becomes zero and the four edges collapse onto a line along z.
            if (bounds.x <= 0.5f)
            {
                boundsini.x = 0;
            }
            else if (bounds.z <= 0.5f)
            {
                boundsini.z = 0;
            }
            for (int i = 0; i < 4; i++)
            {
                float angle = i * 90 * Mathf.Deg2Rad;
                Vector3 v1 = (boundsini).Mul(coord.Rotate(angle));
                Vector3 v2 = (boundsini).Mul(coord.Rotate(angle - Mathf.PI / 2));
                Map_Side ms = new Map_Side((v1 + centerpos).V3TV2(), (v2 + centerpos).V3TV2(), ((i + 1) % 2) * 90, 1);
                ms.sideid = i + 1;
                tempborderlines.Add(ms);
            }
        }
        boxsides = tempborderlines;
        return tempborderlines;
    }
    /// <summary>
    /// Horizontal probes (angle not 90) set the z pair from the nearest sides above and below, and
    /// vertical probes set the x pair from the left and right. A later probe overwrites an earlier
    /// one of the same kind. For example, sides found at 4 and -2 give boundpos.z = 1 and
    /// boundsize.z = 6; y stays 0.
    /// </summary>
    public Bound GetBound()
    {
        Vector3 s1 = new Vector3();
        Vector3 s2 = new Vector3();
        foreach (Map_Side ms in boxsides)
        {
            if (ms.sideangle != 90)
            {
                s1.z = SidesScan(hsides, ms, scandir.d2u);
                s2.z = SidesScan(hsides, ms, scandir.u2d);
            }
            else
            {
                s1.x = SidesScan(vsides, ms, scandir.r2l);
                s2.x = SidesScan(vsides, ms, scandir.l2r);
            }

        }
        return new Bound { boundpos = (s1 + s2) * 0.5f, boundsize = ExVector.Abs(s1 - s2) };
    }

    /// <summary>
    /// Sorts the given list in place, so the order of hsides and vsides changes between calls. It
    /// skips sides that are not strictly beyond the probe and returns the first overlapping side's
    /// coordinate. It returns 0 when nothing qualifies, which cannot be told apart from a real side
    /// at 0.
    /// </summary>
    private float SidesScan(List<Map_Side> ends, Map_Side scanside, scandir dir)
    {
        SidesSort(ends, dir);
        for (int i = 0; i < ends.Count; i++)
        {
            if (Sideignoreed(scanside, ends[i], dir))
            {
                continue;
            }
            else if (SidesIsOver(scanside, ends[i], dir))
            {
                if (dir == scandir.d2u || dir == scandir.u2d)
                {
                    // Only vertex1 is read, so the side's position on the scan axis comes from its
                    // first vertex.
                    return ends[i].vertex1.y;
                }
                else if (dir == scandir.l2r || dir == scandir.r2l)
                {
                    return ends[i].vertex1.x;
                }
            }
        }
        return 0;
    }
    /// <summary>
    /// Bubble sort by vertex1: u2d and r2l give descending order, d2u and l2r ascending order, so
    /// the scan meets the nearest candidate first.
    /// </summary>
    private void SidesSort(List<Map_Side> ends, scandir sd)
    {
        for (int i = 0; i < ends.Count - 1; i++)
        {
            for (int j = 0; j < ends.Count - 1 - i; j++)
            {
                bool b = false;
                if (sd == scandir.u2d)
                {
                    b = ends[j].vertex1.y < ends[j + 1].vertex1.y;
                }
                else if (sd == scandir.d2u)
                {
                    b = ends[j].vertex1.y > ends[j + 1].vertex1.y;
                }
                else if (sd == scandir.r2l)
                {
                    b = ends[j].vertex1.x < ends[j + 1].vertex1.x;
                }
                else if (sd == scandir.l2r)
                {
                    b = ends[j].vertex1.x > ends[j + 1].vertex1.x;
                }
                if (b)
                {
                    Map_Side tems = ends[j + 1];
                    ends[j + 1] = ends[j];
                    ends[j] = tems;
                }
            }
        }
    }
    /// <summary>
    /// Equal coordinates count as ignored too, so a side lying exactly on the probe's line is never
    /// taken.
    /// </summary>
    private bool Sideignoreed(Map_Side scanside, Map_Side endside, scandir sd)
    {
        if (sd == scandir.d2u)
        {
            if (endside.vertex1.y <= scanside.vertex1.y)
            {
                return true;
            }
        }
        else if (sd == scandir.u2d)
        {
            if (endside.vertex1.y >= scanside.vertex1.y)
            {
                return true;
            }
        }
        else if (sd == scandir.l2r)
        {
            if (endside.vertex1.x <= scanside.vertex1.x)
            {
                return true;
            }
        }
        else if (sd == scandir.r2l)
        {
            if (endside.vertex1.x >= scanside.vertex1.x)
            {
                return true;
            }
        }
        return false;
    }
    /// <summary>
    /// Projects the probe onto the other side's line and checks whether their spans overlap along
    /// it. They overlap when the two lengths together exceed the span covering their endpoints by
    /// more than 0.0001. For example, a probe over x 0..4 against a side over 3..10 gives 4 + 7 =
    /// 11 &gt; 10, which overlaps; a side over 4..10 gives 10, which only touches and does not
    /// count.
    /// </summary>
    private bool SidesIsOver(Map_Side side1, Map_Side side2, scandir sd)
    {
        Vector3 v1 = side1.vertex1;
        Vector3 v2 = side1.vertex2;
        float f1 = 0;
        float f2 = 0;
        if (sd == scandir.u2d || sd == scandir.d2u)
        {
            v1.y = side2.vertex1.y;
            v2.y = side2.vertex1.y;
            f1 = Mathf.Abs(v1.x - v2.x);
            f2 = Mathf.Abs(side2.vertex1.x - side2.vertex2.x);
        }
        else
        {
            v1.x = side2.vertex1.x;
            v2.x = side2.vertex1.x;
            f1 = Mathf.Abs(v1.y - v2.y);
            f2 = Mathf.Abs(side2.vertex1.y - side2.vertex2.y);
        }
        float length_max;
        // The span is taken from whichever pairing of endpoints across the two segments is
        // farthest apart, so either segment may point either way.
        if (Vector3.Distance(v1, side2.vertex2) < Vector3.Distance(side2.vertex1, v2))
        {
            length_max = Vector3.Distance(side2.vertex1, v2);
        }
        else
        {
            length_max = Vector3.Distance(v1, side2.vertex2);
        }
        // Taking the largest of the four endpoint distances also covers one segment lying inside
        // the other. For example, a probe over 0..10 against a side over 3..5 gives a span of 7
        // against a summed length of 12, which counts as overlap.
        length_max = Mathf.Max(length_max, Vector3.Distance(v1, side2.vertex1), Vector3.Distance(v2, side2.vertex2));
        if (f2 + f1 > length_max + 0.0001f)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Only sideangle exactly 0 counts as horizontal; every other angle, not just 90, goes to
    /// vsides.
    /// </summary>
    private void SidesClasssify()
    {
        hsides.Clear();
        vsides.Clear();
        for (int i = 0; i < Sides.Count; i++)
        {
            if (Sides[i].sideangle == 0)
            {
                hsides.Add(Sides[i]);
            }
            else
            {
                vsides.Add(Sides[i]);
            }
        }
    }

}
/// <summary>
/// Centre and size of the region found by EncircleFrame.GetBound; the y components stay 0 there.
/// </summary>
public class Bound
{
    public Vector3 boundpos;
    public Vector3 boundsize;
}
