/*
 * Steps a company card through the RichHomeModel list one entry at a time: the card fades out,
 * takes the fetched company's avatar, name and profile, then fades back in.
 */
using DG.Tweening;
using Lanvafen.MelvoVio.Models;
using UnityEngine.UI;

public class CompanyItem : ViewPresenter
{
    public RawImage iconRawImage;
    public TextView companyName;
    public TextView descript;

    private int index = -1;

    public void FillData(bool forward)
    {
        // Calls made while a fade is still running are ignored, because the alpha is below 1 until
        // the fade-in ends.
        if (ViewGroup.alpha != 1) { return; }
        int i = -1;
        if (forward)
        {
            // index starts at -1, so the first forward call shows company 0, and a backward call
            // from there is refused.
            i = index + 1;
        }
        else
        {
            i = index - 1;
        }

        if (i < 0 || i >= Singleton<RichHomeModel>.Instance.maxCompany) { return; }
        // The index is committed before the fetch, so the next step counts from here even if the
        // fetch never calls back.
        index = i;
        Singleton<RichHomeModel>.Instance.GetCompany(index, (Company company) =>
        {
            ViewGroup.DOFade(0, 0.25f).OnComplete(()=>
            {
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.None, company.Avatar, iconRawImage);
                companyName.TextContent = company.Name;
                descript.TextContent = company.Profile;
                ViewGroup.DOFade(1, 0.25f).Play();
            }).Play();
        });
    }
}
