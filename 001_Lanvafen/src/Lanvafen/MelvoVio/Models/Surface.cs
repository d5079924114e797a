/*
 * Describes one face: a string id, an integer type, a list of 3D points, a 2D size and the id of
 * the face it is attached to. Values are stored as given; Size is not worked out from the points.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Lanvafen.MelvoVio.Models
{
    public class Surface
    {
        private string id;

        /// <summary>
        /// 面的Id
        /// </summary>
        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;
            }
        }

        private Int32 type;

        /// <summary>
        ///项目类别
        /// </summary>
        public Int32 Type
        {
            get
            {
                return this.type;
            }

            set
            {
                this.type = value;
            }
        }

        /// <summary>
        /// Point list kept by reference; nothing here checks how many points it has or whether they
        /// lie in one plane.
        /// </summary>
        private List<IVector3> point;

        /// <summary>
        /// 构成面的顶点
        /// </summary>
        public List<IVector3> Point
        {
            get
            {
                return this.point;
            }

            set
            {
                this.point = value;
            }
        }

        private IVector2 size;

        /// <summary>
        /// 面的尺寸
        /// </summary>
        public IVector2 Size
        {
            get
            {
                return this.size;
            }

            set
            {
                this.size = value;
            }
        }

        private string attachid;

        /// <summary>
        /// 附着的面的Id
        /// </summary>
        public string AttachId
        {
            get
            {
                return this.attachid;
            }

            set
            {
                // Only the id is kept, so the attached face has to be found by the caller, not by
                // this class.
                this.attachid = value;
            }
        }

    }
}
