/*
 * Describes one structural part: a string id, a 3D position and size, the id of the part it
 * belongs to, a rotation angle, an integer type and the surfaces that make it up. AttachId refers
 * to another part only by id, so resolving it is left to the caller. Surfaces is internal and
 * holds Surface records, each with its own AttachId.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
namespace Lanvafen.MelvoVio.Models
{
    public class StructuralPart
    {
        private string id;

        /// <summary>
        /// 结构部件的Id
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

        private IVector3 position;

        /// <summary>
        /// 部件位置
        /// </summary>
        public IVector3 Position
        {
            get
            {
                return this.position;
            }

            set
            {
                this.position = value;
            }
        }

        private IVector3 size;

        /// <summary>
        /// 部件尺寸
        /// </summary>
        public IVector3 Size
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

        /// <summary>
        /// Null until set; only the owning part's id is kept, not a reference to that part.
        /// </summary>
        private string attachid;

        /// <summary>
        /// 从属的部件Id
        /// </summary>
        public string AttachId
        {
            get
            {
                return this.attachid;
            }

            set
            {
                this.attachid = value;
            }
        }

        /// <summary>
        /// A single float, unlike the IVector3 position and size.
        /// </summary>
        private float angle;
        /// <summary>
        /// 自身围绕Y轴旋转角度
        /// </summary>
        public float Angle
        {
            get
            {
                return this.angle;
            }

            set
            {
                this.angle = value;
            }
        }

        /// <summary>
        /// Any int is accepted; no set of part types is enforced here.
        /// </summary>
        private Int32 type;

        /// <summary>
        ///  构成部件的类型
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

        private List<Surface> surfaces;
        /// <summary>
        /// 构成部件的面
        /// </summary>
        internal List<Surface> Surfaces
        {
            get
            {
                return this.surfaces;
            }

            // Stores the list reference, not a copy.
            set
            {
                this.surfaces = value;
            }
        }
    }
}
