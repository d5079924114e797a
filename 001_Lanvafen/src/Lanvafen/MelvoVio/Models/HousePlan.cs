/*
 * Gathers what makes up one plan: environment settings, geometry lists, decoration groups and
 * goods, lights, paving areas and a single SunLight. HousePlanFile carries one of these next to
 * its HousePlanInfo. Every list starts null and is never created here, so each must be assigned
 * before items are added.
 */
using System;
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    public class HousePlan
    {
        private string id;
        public string Id { get { return id; } set { id = value; } }

        private string flag;
        public string Flag { get { return flag; } set { flag = value; } }

        private string version;
        public string Version { get { return version; } set { version = value; } }

        private List<EnvironmentSetting> environmentsettings;
        public List<EnvironmentSetting> EnvironmentSettings { get { return environmentsettings; } set { environmentsettings = value; } }

        /// <summary>
        /// Internal rather than public, so code outside this assembly can neither read nor set it,
        /// and any serializer that looks only at public properties skips it.
        /// </summary>
        private bool oldwall;
        internal bool OldWall { get { return oldwall; } set { oldwall = value; } }

        private List<Navway> navways;
        public List<Navway> Navways { get { return navways; } set { navways = value; } }

        private List<StructuralPart> structuralparts;
        public List<StructuralPart> StructuralParts { get { return structuralparts; } set { structuralparts = value; } }

        private SunLight sunlight;
        public SunLight SunLight { get { return sunlight; } set { sunlight = value; } }

        /// <summary>
        /// Also internal; nothing in this class sets it when other properties change, so it holds
        /// only what other code writes.
        /// </summary>
        private bool changed;
        internal bool Changed { get { return changed; } set { changed = value; } }

        /// <summary>
        /// A bare float with no unit or lower bound applied.
        /// </summary>
        private float floorheight;
        public float FloorHeight { get { return floorheight; } set { floorheight = value; } }

        private List<Vertex> vertexs;
        public List<Vertex> Vertexs { get { return vertexs; } set { vertexs = value; } }

        private List<Wall> walls;
        public List<Wall> Walls { get { return walls; } set { walls = value; } }

        private List<Room> rooms;
        public List<Room> Rooms { get { return rooms; } set { rooms = value; } }

        private List<Doorway> doorways;
        public List<Doorway> Doorways { get { return doorways; } set { doorways = value; } }

        private List<DecorateItemsGroup> groupslist;
        public List<DecorateItemsGroup> GroupsList { get { return groupslist; } set { groupslist = value; } }

        private List<Goods> decoratelist;
        public List<Goods> DecorateList { get { return decoratelist; } set { decoratelist = value; } }

        private List<Lighting> lights;
        public List<Lighting> Lights { get { return lights; } set { lights = value; } }

        private List<PavingArea> pavingareas;
        public List<PavingArea> PavingAreas { get { return pavingareas; } set { pavingareas = value; } }

    }
}
