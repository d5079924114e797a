/*
 * Holds one brand record: id, logo, name, a review status code, a linked brand id, a description,
 * review feedback and a list of category ids. Every property reads or writes one field and nothing
 * else. PersonalBrandDetail declares the same eight fields, but neither type inherits from or
 * converts to the other.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class PersonalBrand
    {
        private Int32 id;
        private string logo;
        private string name;
        /// <summary>
        /// Any int fits here, including codes outside the 0 to 3 documented on Status.
        /// </summary>
        private Int32 status;
        /// <summary>
        /// 关联过的品牌Id
        /// </summary>
        private Int32 brandid;
        private string description;
        /// <summary>
        /// Kept as given when Status changes; nothing here clears or sets it.
        /// </summary>
        private string reviewfeedback;
        /// <summary>
        /// Category ids as a list reference, null until assigned.
        /// </summary>
        private List<int> categorys;

        /// <summary>
        /// Declared as int over an Int32 field; the two names are the same type, so no conversion
        /// occurs.
        /// </summary>
        public int Id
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

        public string Logo
        {
            get
            {
                return this.logo;
            }

            set
            {
                this.logo = value;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }

            set
            {
                this.name = value;
            }
        }

        /// <summary>
        /// 0：初建  1：审核中 2：审核没通过 3：审核通过
        /// </summary>
        public int Status
        {
            get
            {
                return this.status;
            }

            set
            {
                this.status = value;
            }
        }

        /// <summary>
        /// 关联过的品牌Id
        /// </summary>
        public int BrandId
        {
            get
            {
                return this.brandid;
            }

            set
            {
                this.brandid = value;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }

            set
            {
                this.description = value;
            }
        }

        public string ReviewFeedback
        {
            get
            {
                return this.reviewfeedback;
            }

            set
            {
                this.reviewfeedback = value;
            }
        }

        /// <summary>
        /// Returns the stored list itself, so callers adding ids change this record.
        /// </summary>
        public List<int> Categorys
        {
            get
            {
                return this.categorys;
            }

            set
            {
                this.categorys = value;
            }
        }
    }
}
