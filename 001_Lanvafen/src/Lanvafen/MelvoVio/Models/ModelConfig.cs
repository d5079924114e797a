/*
 * Describes one model: a type code, its file names, bounds as size and center, a placement
 * rotation, a scale factor, the interactive part type with its entries, and a list of styles.
 * Styles leads to ModelStyle, whose Materials list holds MaterialInfo records, so a config reaches
 * its material settings through Styles and then Materials. Each property only stores and returns
 * its field, and every list starts null.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class ModelConfig
    {
        /// <summary>
        /// 模型类型1：自定义模型 2：物件模型
        /// </summary>
        private Int32 modeltype;

        /// <summary>
        /// 模型类型1：自定义模型 2：物件模型
        /// </summary>
        public Int32 ModelType
        {
            get
            {
                return this.modeltype;
            }

            // Any int is stored; values other than the two documented codes are not rejected here.
            set
            {
                this.modeltype = value;
            }
        }

        /// <summary>
        /// 模型文件
        /// </summary>
        /// <value>模型文件名列表</value>
        private List<string> files;

        /// <summary>
        /// 模型文件
        /// </summary>
        /// <value>模型文件名列表</value>
        public List<string> Files
        {
            get
            {
                return this.files;
            }

            // Stores the caller's list reference, not a copy, so later edits to that list show up
            // here; null until assigned.
            set
            {
                this.files = value;
            }
        }

        /// <summary>
        /// 模型最大范围
        /// </summary>
        private IVector3 size;

        /// <summary>
        /// 模型范围
        /// </summary>
        public IVector3 Size
        {
            get
            {
                return this.size;
            }

            // Size and Center are independent fields, so moving Center does not change Size.
            set
            {
                this.size = value;
            }
        }

        /// <summary>
        /// 模型中心点
        /// </summary>
        private IVector3 center;
 
        /// <summary>
        /// 模型中心点
        /// </summary>
        public IVector3 Center
        {
            get
            {
                return this.center;
            }

            set
            {
                this.center = value;
            }
        }

        /// <summary>
        /// 模型摆放角度
        /// </summary>
        private IVector3 rotation;

        /// <summary>
        /// 模型赋予角度
        /// </summary>
        public IVector3 Rotation
        {
            get
            {
                return this.rotation;
            }

            set
            {
                this.rotation = value;
            }
        }

        /// <summary>
        /// Holds the fitting factor as a float; nothing in this class derives it from Size or
        /// Center.
        /// </summary>
        private float intsize;

        /// <summary>
        /// 放入2米三维盒子的模型系数
        /// </summary>
        public float IntSize
        {
            get
            {
                return this.intsize;
            }

            set
            {
                this.intsize = value;
            }
        }

        /// <summary>
        /// 模型交互部件的类型
        /// </summary>
        private string interactionelementtype;

        /// <summary>
        /// 模型交互部件的类型
        /// </summary>
        public string InteractionElementType
        {
            get
            {
                return this.interactionelementtype;
            }

            // The type is plain text and is not checked against the entries in
            // InteractionElementInfo.
            set
            {
                this.interactionelementtype = value;
            }
        }

        /// <summary>
        /// 模型交互部件信息
        /// </summary>
        private List<ElementInfo> interactionelementinfo;

        /// <summary>
        /// 模型交互部件信息
        /// </summary>
        public List<ElementInfo> InteractionElementInfo
        {
            get
            {
                return this.interactionelementinfo;
            }

            set
            {
                // The list reference is kept as given; null and an empty list are both possible
                // and stay distinct.
                this.interactionelementinfo = value;
            }
        }

        /// <summary>
        /// 风格列表
        /// </summary>
        private List<ModelStyle> styles;

        /// <summary>
        /// 风格列表
        /// </summary>
        public List<ModelStyle> Styles
        {
            get
            {
                return this.styles;
            }

            // Styles keeps the caller's list; each ModelStyle in it carries its own Id and
            // Materials list.
            set
            {
                this.styles = value;
            }
        }
    }
}
