/*
 * Lookups by id over a HousePlan's lists. RoomSize combines them to turn a room's vertex ring into
 * wall sides and 3D points for DecorateManager.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public static class HousePlanExtension
{
    /// <summary>
    /// 获得指定房间的软装列表
    /// </summary>
    /// <returns>软装列表</returns>
    public static List<Goods> DecorateList(this HousePlan housePlan, string roomId)
    {
        // FindAll returns a new list, which is empty when no goods carry this room id.
        return housePlan.DecorateList.FindAll(delegate (Goods m)
        {
            return m.RoomId == roomId;
        });
    }

    public static Vector2 GetVertexData(this HousePlan houseplan, string id)
    {
        Vertex vertex = houseplan.Vertexs.Find(delegate (Vertex v)
        {
            return v.Id == id;
        });

        // A missing id yields GlobalValue.initVec2 instead of null. A found vertex's IVector2 Data
        // converts implicitly to Vector2.
        return vertex == null ? GlobalValue.initVec2 : vertex.Data;
    }

    public static Vertex GetVertex(this HousePlan houseplan, string id)
    {
        return houseplan.Vertexs.Find(delegate (Vertex v)
        {
            return v.Id == id;
        });
    }

    public static Wall GetWall(this HousePlan houseplan, string id1, string id2)
    {
        List<Wall> ws = houseplan.Walls;
        for (int i = 0, len=ws.Count; i < len; i++)
        {
            // Walls match in either direction, so (a, b) and (b, a) find the same wall. The result
            // is null when no wall joins them.
            if ((id1 == ws[i].StartId && id2 == ws[i].EndId) 
                || (id2 == ws[i].StartId && id1 == ws[i].EndId))
                return ws[i];
        }
        return null;
    }

    /// <summary>
    /// 获得房间的大小
    /// </summary>
    public static Vector2 RoomSize(this HousePlan plan, string currenroomid,string copyroomId, float version) {

        // The outline comes from copyroomId, while currenroomid is only handed on to
        // DecorateManager.
        Room room = plan.Rooms.Find(delegate (Room m)
        {
            return m.Id == copyroomId;
        });
        if(room!=null ) {
            List<Map_Side> lstRoom = new List<Map_Side>();
            for (int i = 0, len = room.VertexIds.Count; i < len; i++) {
                // The modulo closes the ring, so 4 vertices give sides 0-1, 1-2, 2-3 and 3-0.
                // Every pair needs a wall, because wall.Angle is read without a null check.
                Wall wall = plan.GetWall(room.VertexIds[i], room.VertexIds[(i + 1) % len]);
                lstRoom.Add(new Map_Side(plan.GetVertexData(room.VertexIds[i]), plan.GetVertexData(room.VertexIds[(i + 1) % len]), wall.Angle, wall.Width));
            }


            //把房间顶点数据(point)转为Vector3(x,0,y)
            List<Vector3> fVertex = new List<Vector3>();
            foreach (string vertexId in room.VertexIds) {
                Vector2 vertex = plan.GetVertexData(vertexId);
                fVertex.Add(new Vector3(vertex.x, 0, vertex.y));
            }

            Vector3 srd = DecorateManager.SampleRoomDataUpgrade(lstRoom,currenroomid, version, fVertex);
            // The 2D size takes its y from the z of the result, matching the (x, 0, y) points
            // passed in.
            return new Vector2(srd.x, srd.z);
        }

        // An unknown room id gives a zero size.
        return Vector2.zero;
    }
}
