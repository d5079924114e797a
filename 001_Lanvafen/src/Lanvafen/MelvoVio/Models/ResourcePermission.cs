/*
 * Describes one resource entry with an id, a name, a total and an available amount, an alias and a
 * unit string. Each property is a plain field pass-through.
 */
using UnityEngine;
using System;
namespace Lanvafen.MelvoVio.Models
{
    public class ResourcePermission
    {
        private Int32 id;
        private string name;
        private Int32 totalamount;
        /// <summary>
        /// Not checked against totalamount, so AvailableAmount can exceed TotalAmount or fall below
        /// 0 if a caller sets it that way.
        /// </summary>
        private Int32 availableamount;
        private string alias;
        /// <summary>
        /// Unit is free text, stored as given, and plays no part in any arithmetic here.
        /// </summary>
        private string unit;
        public Int32 Id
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

        public Int32 TotalAmount
        {
            get
            {
                return this.totalamount;
            }

            set
            {
                this.totalamount = value;
            }
        }

        public Int32 AvailableAmount
        {
            get
            {
                return this.availableamount;
            }

            set
            {
                this.availableamount = value;
            }
        }

        public string Alias
        {
            get
            {
                return this.alias;
            }

            set
            {
                this.alias = value;
            }
        }

        public string Unit
        {
            get
            {
                return this.unit;
            }

            set
            {
                this.unit = value;
            }
        }
    }
}
