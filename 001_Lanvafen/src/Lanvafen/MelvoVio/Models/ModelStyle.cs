/*
 * Names one style by its Id and holds the MaterialInfo records that make it up; ModelConfig
 * collects these in Styles. Both properties pass straight through, and Materials returns the
 * stored list itself, so edits through it change this style.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class ModelStyle
    {
        /// <summary>
        /// 风格名
        /// </summary>
        private string id;

        /// <summary>
        /// 风格名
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

        /// <summary>
        /// 材质信息列表
        /// </summary>
        private List<MaterialInfo> materials;

        /// <summary>
        /// 材质信息列表
        /// </summary>
        public List<MaterialInfo> Materials
        {
            get
            {
                return this.materials;
            }

            set
            {
                this.materials = value;
            }
        }
    }
}
