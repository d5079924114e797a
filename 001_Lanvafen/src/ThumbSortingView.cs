/*
 * Lays out the effect pictures as a grid of draggable thumbnails and reads the order back after
 * the user rearranges them. WhenStart puts the panel at its start height, hidden, then builds one
 * cell per picture from the template. Show fades the panel in and slides it to y = −80.
 * effectPictureList and effectPictureDic must be filled before start, because cell building reads
 * both. The order is read in hierarchy order from the DragTo components, either as an id string or
 * as a picture list through dicThumb.
 */
using System;
using DG.Tweening;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Linq;
using UnityEngine.SceneManagement;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;

    public class ThumbSortingView : PersonalNextView
    {
        public Dictionary<EffectPicture, Texture> effectPictureDic = new Dictionary<EffectPicture, Texture>();
        public GameObject pictureEffect;
        public List<EffectPicture> effectPictureList = new List<EffectPicture>();
        Transform textureGroup;
        public List<EffectPicture> newEffectPictureList = new List<EffectPicture>();
        /// <summary>
        /// Maps each cell's first child to its picture; GetSortedList looks up DragTo transforms,
        /// so DragTo must sit on that first child.
        /// </summary>
        private Dictionary<Transform, EffectPicture> dicThumb = new Dictionary<Transform, EffectPicture>();
        private float yfrom;
        private float yTo;
        protected override void WhenStart()
        {
            yfrom = 0;
            yTo = -80;
            this.m_transform.anchoredPosition = new Vector2(this.m_transform.anchoredPosition.x, yfrom);
            this.ViewGroup.alpha = 0;
            base.WhenStart();
            InstanceCell(effectPictureList.Count);
        }
        public override void Show(Action callback = null)
        {
            // The tween is built only when the panel is not already at yTo, so reopening it in
            // place does not replay the slide.
            if (this.m_transform.anchoredPosition.y != yTo)
            {
                ShowTween = DOTween.Sequence();
                (ShowTween as Sequence).Append(ViewGroup.DOFade(1,0.4f));
                (ShowTween as Sequence).Join(m_transform.DOAnchorPos(new Vector2(m_transform.anchoredPosition.x, yTo),0.4f).SetEase(Ease.OutExpo));
            }
            base.Show(callback);
        }
        private void InstanceCell(int count)
        {
            textureGroup = transform.Find("TextureGroup");
            for (int i = 1; i <= count; i++)//实例旁边的缩列图
            {
                // Four columns 450 apart from x = 300, rows 450 apart from y = 225 down, e.g. i =
                // 6 (index 5) lands at row 1, column 1, which is (750, −675).
                int height = ((i - 1) / 4) * 450 + 225;//设置坐标
                int width = ((i - 1) % 4 == 0 ? 300 : (i - 1) % 4 * 450 + 300);
                GameObject pictureEf = GameObject.Instantiate<GameObject>(pictureEffect);//复制模板实体
                pictureEf.transform.SetParent(textureGroup, false);
                pictureEf.GetComponent<RectTransform>().anchoredPosition = new Vector3(width, -height, 0);
                // The cell is named by its zero-based index.
                pictureEf.name = (i-1).ToString();
                // Every listed picture needs an entry in effectPictureDic, or this lookup throws.
                pictureEf.GetComponentInChildren<RawImage>().texture = effectPictureDic[effectPictureList[i - 1]];
                pictureEf.GetComponentInChildren<Text>().text = LanguageHelper.Lang(effectPictureList[i - 1].Name);
                pictureEf.GetComponentInChildren<DragTo>().Id = effectPictureList[i - 1].Id;
                dicThumb.Add(pictureEf.transform.GetChild(0), effectPictureList[i - 1]);
            }
        }
        /// <summary>
        /// Joins the DragTo ids in hierarchy order with "_", e.g. 7, 3, 9 gives "7_3_9"; with no
        /// DragTo it returns null. It searches the whole view, not just textureGroup.
        /// </summary>
        public string SortId()
        {
            string sortId = null;
            DragTo[] dragTo = this.GetComponentsInChildren<DragTo>();
            for (int i = 0; i < dragTo.Length; i++)
            {
                if (i == dragTo.Length - 1)
                {
                    sortId += dragTo[i].Id.ToString();
                }
                else
                {
                    sortId += dragTo[i].Id.ToString() + "_";
                }
            }
            return sortId;
        }
        public List<EffectPicture> GetSortedList()
        {
            List<EffectPicture> list = new List<EffectPicture>();
            // GetComponentsInChildren returns the components in hierarchy order, so the list
            // follows the cells' current order after dragging.
            var dragTos = textureGroup.GetComponentsInChildren<DragTo>();
            for (int i = 0, count = dragTos.Length; i < count; i++)
            {
                list.Add(dicThumb[dragTos[i].transform]);
            }
            return list;
        }
    }
