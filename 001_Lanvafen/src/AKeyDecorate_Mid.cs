// 自动摆放 中间版本
using UnityEngine;
using System.Collections.Generic;
using House.Wall;

internal class AKeyDecorate_Mid
{
    List<BaseSide> Sides;
    Vector3 center;
    Vector3 size;

    List<BaseSide> ups = new List<BaseSide>();
    List<BaseSide> downs = new List<BaseSide>();
    List<BaseSide> lefts = new List<BaseSide>();
    List<BaseSide> rights = new List<BaseSide>();

    public AKeyDecorate_Mid()
    {
    }

	public void InitSides(List<BaseSide> bsides)
	{
		this.Sides = bsides;

		foreach(BaseSide side in Sides)
		{
		}
	}

	/// <summary>
	/// Sorts each side into at most one of four lists. Sides whose sideangle is not 90 go to ups or
	/// downs by comparing both vertices' y with center.z. Sides at exactly 90 go to rights or lefts
	/// by comparing both x values with center.x. A side whose two vertices lie on opposite sides of
	/// the center lands in none.
	/// </summary>
	void ClasssifySides()
	{
		for(int i=0;i<Sides.Count;i++)
		{
			Vector3 vertex1 = Sides[i].vertex1;
			Vector3 vertex2 = Sides[i].vertex2;

			//分类
			if(vertex1.y>center.z && vertex2.y>center.z && Sides[i].sideangle!=90)
			{
				ups.Add(Sides[i]);
			}
				
			if(vertex1.y<=center.z && vertex2.y<=center.z && Sides[i].sideangle!=90)
			{
				downs.Add(Sides[i]);
			}

			if(vertex1.x>center.x && vertex2.x>center.x&& Sides[i].sideangle==90)
			{
				rights.Add(Sides[i]);
			}

			if(vertex1.x<=center.x && vertex2.x<=center.x && Sides[i].sideangle==90)
			{
				lefts.Add(Sides[i]);
			}
		}
	}
}
