/*
 * Holds home-page design-work state as a singleton and fetches design works through APIHelper with
 * fixed query arguments.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using System;
using System.Collections.Generic;
using UnityEngine;

public class NewRichHomeModel : Singleton<NewRichHomeModel> {
	public DesignWorks designWorks;
	public List<string> designWorkPic;

	protected override void Init() {
		this.designWorks = null;
		this.designWorkPic = new List<string>();
	}
	//获取设计师作品
	public void UpdataDesignWorks(Action<DesignWorks> action) {
		APIHelper.GetDesignWorks(0, 0, 0, 0, 0, string.Empty, string.Empty, 1, 8, 0, (list, status) => {
            // Any status other than OK leaves stored data untouched and never calls the callback.
            if (status == HTTPStatus.OK)
            {
				Singleton<RichHomeModel>.Instance.designWorks = list;
				action(list);
			}
        });
	}
}
