/*
 * Describes one shape entry with an id, an int Type, IVector3 position, rotation and scale, an
 * UpVertex list, a Parameter vector and a list of surface strings. LowPolyPlan groups these under
 * one id. Both lists start null and are never created here.
 */
using System;
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    //低模地面和包围盒
    public class LowPoly
    {
        private string id;
        public string Id { get { return id; } set { id = value; } }

        /// <summary>
        /// Type is a bare int, and no set of allowed values is enforced.
        /// </summary>
        private int type;
        public int Type { get { return type; } set { type = value; } }

        private IVector3 position;
        public IVector3 Position { get { return position; } set { position = value; } }

        private IVector3 rotation;
        public IVector3 Rotation { get { return rotation; } set { rotation = value; } }

        private IVector3 scale;
        public IVector3 Scale { get { return scale; } set { scale = value; } }

        private List<IVector3> upvertex;
        public List<IVector3> UpVertex { get { return upvertex; } set { upvertex = value; } }

        //面积平方米或者多少数值
        private IVector3 parameter;
        public IVector3 Parameter { get { return parameter; } set { parameter = value; } }

        private List<string> surface;
        public List<string> Surface { get { return surface; } set { surface = value; } }


    }
}
