/*
 * Builds mesh data: the four corners of a flat strip along a 2D segment laid in the XZ plane, and
 * UVs that stretch a shape's XZ bounding box over 0 to 1.
 */
using UnityEngine;
 
public class MyMesh
{

    public static Vector3[] LineVertices(Vector2 pos1, Vector2 pos2,float height,float lineWidth)
    {
       
        float _radian;
        float x = pos2.x - pos1.x;
        float y = pos2.y - pos1.y;
        if (x == 0)
        {
            _radian = Mathf.PI * 0.5f;
        }
        else
        {
            _radian = Mathf.Atan(y / x);
        }

        // The corners sit lineWidth/2 to each side, and 2D y becomes z at y = height. For (0,0) to
        // (2,0) with width 1: a (0,h,-0.5), b (0,h,0.5), c (2,h,-0.5), d (2,h,0.5).
        float sin = Mathf.Sin(_radian);
        float cos = Mathf.Cos(_radian);
        Vector3 a = new Vector3(pos1.x + lineWidth * 0.5f * sin, height, pos1.y - lineWidth * 0.5f * cos);
        Vector3 b = new Vector3(pos1.x - lineWidth * 0.5f * sin, height, pos1.y + lineWidth * 0.5f * cos);
        Vector3 c = new Vector3(pos2.x + lineWidth * 0.5f * sin, height, pos2.y - lineWidth * 0.5f * cos);
        Vector3 d = new Vector3(pos2.x - lineWidth * 0.5f * sin, height, pos2.y + lineWidth * 0.5f * cos);

        // Atan folds leftward directions onto rightward ones, which flips the offset side, so the
        // pairs are swapped for leftward or downward segments.
        if (x > 0)
        {
            return new Vector3[] { a, b, c, d };
        }
        else if (x == 0)
        {
            if (y > 0)
            {
                return new Vector3[] { a, b, c, d };
            }
            else
            {
                return new Vector3[] { b, a, d, c };
            }
        }
        else
        {
            return new Vector3[] { b, a, d, c };
        }
    }




    /// 计算 uv     z为y  取最小值和最大值 算出宽高 (1,0)
    public static Vector2[] PloygonUV(Vector3[] v)
    {
        float xMin = v[0].x;
        float yMin = v[0].z;
        float xMax = xMin;
        float yMax = yMin;

        for (int i = 1; i < v.Length; i++)
        {
            if (v[i].x < xMin)
                xMin = v[i].x;
            else if (v[i].x > xMax)
                xMax = v[i].x;

            if (v[i].z < yMin)
                yMin = v[i].z;
            else if (v[i].z > yMax)
                yMax = v[i].z;
        }

        // A zero width or height leads to division by zero and gives infinite or NaN UVs.
        float width = xMax - xMin;
        float height = yMax - yMin;

        Vector2[] vuv = new Vector2[v.Length];

        for (int i = 0; i < v.Length; i++)
        {
            vuv[i] = new Vector2((v[i].x - xMin) / width, (v[i].z - yMin) / height);
        }

        return vuv;
    }
}
