/*
 * Holds the settings for one material as plain data. These are scalar strengths for bump,
 * parallax, gloss, glossiness, metallic, occlusion and detail normals, plus an alpha value and
 * base, specular and emission colors. It also has tiling and offset pairs for the main and detail
 * textures, texture references kept as strings, the shader name, the mesh entries the material
 * applies to, and a bundle name and id. Every property reads or writes one private field and does
 * nothing else, with no checks, clamping or conversion. ModelStyle keeps these records in its
 * Materials list, which is how a ModelConfig reaches them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// No constructor is declared, so new MaterialInfo() leaves every float and the int at 0 and
    /// every string and list null until a setter runs.
    /// </summary>
    public class MaterialInfo
    {
        /// <summary>
        /// 凹凸程度
        /// </summary>
        private float bumpscale;

        /// <summary>
        /// 凹凸程度
        /// </summary>
        public float BumpScale
        {
            // Returns the stored float as is; a record that never had BumpScale set reads 0 here.
            get
            {
                return this.bumpscale;
            }

            // Any float is kept, including negatives and NaN; nothing here limits the range.
            set
            {
                this.bumpscale = value;
            }
        }

        /// <summary>
        /// 视差值（视差=模拟出来的凹凸）
        /// </summary>
        private float parallax;

        /// <summary>
        /// 视差值（视差=模拟出来的凹凸）
        /// </summary>
        public float Parallax
        {
            // Parallax and ParallaxMap are separate fields, so setting one never changes the
            // other.
            get
            {
                return this.parallax;
            }

            set
            {
                this.parallax = value;
            }
        }

        /// <summary>
        /// 光滑贴图的强度
        /// </summary>
        private float glossmapscale;

        /// <summary>
        /// 光滑贴图的强度
        /// </summary>
        public float GlossMapScale
        {
            get
            {
                return this.glossmapscale;
            }

            // Stored independently of Glossiness; the class does not combine the two values.
            set
            {
                this.glossmapscale = value;
            }
        }

        /// <summary>
        /// 材质透明度
        /// </summary>
        private float alpha;

        /// <summary>
        /// 材质透明度
        /// </summary>
        public float Alpha
        {
            get
            {
                return this.alpha;
            }

            // Alpha is kept apart from BaseColor, so assigning a new BaseColor leaves Alpha
            // unchanged, and the other way round.
            set
            {
                this.alpha = value;
            }
        }

        /// <summary>
        /// 材质的shader
        /// </summary>
        private string shadername;

        /// <summary>
        /// 材质的shader
        /// </summary>
        public string ShaderName
        {
            get
            {
                return this.shadername;
            }

            // The shader name is stored as plain text; it is not looked up or checked against any
            // shader when set.
            set
            {
                this.shadername = value;
            }
        }

        /// <summary>
        /// 材质名称
        /// </summary>
        private string name;

        /// <summary>
        /// 材质名称
        /// </summary>
        public string Name
        {
            get
            {
                return this.name;
            }

            // Nothing here makes the name unique, so two records in one Materials list may carry
            // the same name.
            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// 总体色调
        /// </summary>
        private IColor basecolor;

        /// <summary>
        /// 总体色调
        /// </summary>
        public IColor BaseColor
        {
            get
            {
                return this.basecolor;
            }

            // The IColor is stored as assigned, with no conversion to or from UnityEngine.Color in
            // this class.
            set
            {
                this.basecolor = value;
            }
        }


        /// <summary>
        /// 金属光
        /// </summary>
        private float metallic;

        /// <summary>
        /// 金属光
        /// </summary>
        public float Metallic
        {
            get
            {
                return this.metallic;
            }

            // Any float is accepted, and 0 is both the unset value and a valid setting, so the two
            // cannot be told apart through this property.
            set
            {
                this.metallic = value;
            }
        }

        /// <summary>
        /// 贴图缩放
        /// </summary>
        private IVector2 maintilling;

        /// <summary>
        /// 贴图缩放
        /// </summary>
        public IVector2 MainTilling
        {
            get
            {
                return this.maintilling;
            }

            // Tiling and offset live in separate fields, so changing MainTilling does not adjust
            // MainOffset.
            set
            {
                this.maintilling = value;
            }
        }

        /// <summary>
        /// Backing field for MainOffset, the main texture's offset that pairs with maintilling.
        /// </summary>
        private IVector2 mainoffset;

        /// <summary>
        /// 贴图偏移
        /// </summary>
        public IVector2 MainOffset
        {
            get
            {
                return this.mainoffset;
            }

            set
            {
                this.mainoffset = value;
            }
        }


        /// <summary>
        /// 混合贴图缩放
        /// </summary>
        private IVector2 detailtilling;

        /// <summary>
        /// 混合贴图缩放
        /// </summary>
        public IVector2 DetailTilling
        {
            get
            {
                return this.detailtilling;
            }

            // Detail tiling is stored apart from MainTilling; neither value scales the other in
            // this class.
            set
            {
                this.detailtilling = value;
            }
        }

        /// <summary>
        /// Backing field for DetailOffset, the counterpart of detailtilling for the detail texture.
        /// </summary>
        private IVector2 detailoffset;

        /// <summary>
        /// 混合贴图偏移
        /// </summary>
        public IVector2 DetailOffset
        {
            get
            {
                return this.detailoffset;
            }

            set
            {
                this.detailoffset = value;
            }
        }

         

        /// <summary>
        /// 光滑度
        /// </summary>
        private float glossiness;

        /// <summary>
        /// 光滑度
        /// </summary>
        public float Glossiness
        {
            get
            {
                return this.glossiness;
            }

            // Glossiness is a plain float; no link to GlossMapScale or Metallic is kept here.
            set
            {
                this.glossiness = value;
            }
        }


        /// <summary>
        /// 反射色调
        /// </summary>
        private IColor speccolor;

        /// <summary>
        /// 反射色调
        /// </summary>
        public IColor SpecColor
        {
            get
            {
                return this.speccolor;
            }

            // SpecColor is stored alongside BaseColor and EmissionColor; the class does not choose
            // among them.
            set
            {
                this.speccolor = value;
            }
        }

        /// <summary>
        ///  遮盖强度
        /// </summary>
        private float occlusionstrength;

        /// <summary>
        ///  遮盖强度
        /// </summary>
        public float OcclusionStrength
        {
            get
            {
                return this.occlusionstrength;
            }

            // OcclusionStrength is kept even when OcclusionMap is null; the two are not checked
            // against each other.
            set
            {
                this.occlusionstrength = value;
            }
        }

        /// <summary>
        /// 自发光色调
        /// </summary>
        private IColor emissioncolor;

        /// <summary>
        /// 自发光色调
        /// </summary>
        public IColor EmissionColor
        {
            get
            {
                return this.emissioncolor;
            }

            set
            {
                // Same pass-through as the other colors: the value assigned is the value read
                // back.
                this.emissioncolor = value;
            }
        }


        /// <summary>
        /// 混合法线缩放
        /// </summary>
        private float detainormalmapscale;

        /// <summary>
        /// 混合法线缩放
        /// </summary>
        public float DetaiNormalMapScale
        {
            get
            {
                return this.detainormalmapscale;
            }

            // Scale for DetailNormalMap, stored separately from BumpScale, which goes with
            // BumpMap.
            set
            {
                this.detainormalmapscale = value;
            }
        }

        /// <summary>
        /// 漫反射贴图
        /// </summary>
        private string maintex;

        /// <summary>
        /// 漫反射贴图
        /// </summary>
        public string MainTex
        {
            get
            {
                return this.maintex;
            }

            // Texture references are strings, not texture objects; this class never loads or
            // resolves them, and null means none has been assigned.
            set
            {
                this.maintex = value;
            }
        }

        /// <summary>
        /// 金属光泽贴图
        /// </summary>
        private string metallicglossmap;

        /// <summary>
        /// 金属光泽贴图
        /// </summary>
        public string MetallicGlossMap
        {
            get
            {
                return this.metallicglossmap;
            }

            set
            {
                // MetallicGlossMap and SpecGlossMap can both be set at once; nothing here keeps
                // only one of them.
                this.metallicglossmap = value;
            }
        }


        /// <summary>
        /// 高光贴图
        /// </summary>
        private string specglossmap;

        /// <summary>
        /// 高光贴图
        /// </summary>
        public string SpecGlossMap
        {
            get
            {
                return this.specglossmap;
            }

            set
            {
                this.specglossmap = value;
            }
        }

        /// <summary>
        /// 法线贴图
        /// </summary>
        private string bumpmap;

        /// <summary>
        /// 法线贴图
        /// </summary>
        public string BumpMap
        {
            get
            {
                return this.bumpmap;
            }

            set
            {
                // BumpMap and BumpScale are separate fields; setting the map does not set a scale.
                this.bumpmap = value;
            }
        }


        /// <summary>
        /// 光照遮罩
        /// </summary>
        private string occlusionmap;

        /// <summary>
        /// 光照遮罩
        /// </summary>
        public string OcclusionMap
        {
            get
            {
                return this.occlusionmap;
            }

            set
            {
                this.occlusionmap = value;
            }
        }

        /// <summary>
        /// 深度贴图
        /// </summary>
        private string parallaxmap;
        /// <summary>
        /// 深度贴图
        /// </summary>
        public string ParallaxMap
        {
            get
            {
                return this.parallaxmap;
            }

            set
            {
                this.parallaxmap = value;
            }
        }

        /// <summary>
        /// 自发光贴图
        /// </summary>
        private string emissionmap;

        /// <summary>
        /// 自发光贴图
        /// </summary>
        public string EmissionMap
        {
            get
            {
                return this.emissionmap;
            }

            set
            {
                this.emissionmap = value;
            }
        }

        /// <summary>
        /// 混合贴图
        /// </summary>
        private string detailalbedomap;

        /// <summary>
        /// 混合贴图
        /// </summary>
        public string DetailAlbedoMap
        {
            get
            {
                return this.detailalbedomap;
            }

            set
            {
                // DetailAlbedoMap, DetailNormalMap, DetailTilling and DetailOffset are four
                // independent fields, and none is applied to another here.
                this.detailalbedomap = value;
            }
        }

        /// <summary>
        /// 混合法线
        /// </summary>
        private string detailnormalmap;

        /// <summary>
        /// 混合法线
        /// </summary>
        public string DetailNormalMap
        {
            get
            {
                return this.detailnormalmap;
            }

            set
            {
                this.detailnormalmap = value;
            }
        }

        /// <summary>
        /// 模型文件须替换材质的Mesh
        /// </summary>
        private List<string> meshinfo;

        /// <summary>
        /// 模型文件须替换材质的Mesh
        /// </summary>
        public List<string> MeshInfo
        {
            // Returns the list instance itself, not a copy, so adding or removing entries through
            // this getter changes the record; it is null until a list is assigned.
            get
            {
                return this.meshinfo;
            }

            // Keeps the caller's list reference, so later changes the caller makes to that list
            // also show here.
            set
            {
                this.meshinfo = value;
            }
        }

        /// <summary>
        /// Backing field for MatBundle, the bundle name.
        /// </summary>
        private string matbundle;

        /// <summary>
        /// 材质bundle名
        /// </summary>
        public string MatBundle
        {
            get
            {
                return this.matbundle;
            }

            set
            {
                this.matbundle = value;
            }
        }

        /// <summary>
        /// Kept apart from matbundle; nothing here checks that the id and the name refer to the
        /// same bundle.
        /// </summary>
        private int matbundleid;

        public int MatBundleId
        {
            get
            {
                return this.matbundleid;
            }

            // Any int is accepted, and 0 is both the default and a possible id.
            set
            {
                this.matbundleid = value;
            }
        }
    }
}
