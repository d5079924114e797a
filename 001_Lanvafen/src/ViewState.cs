/// <summary>
/// 当前视图状态。Main.SwitchViewState把CameraView直接转换成ViewState，
/// 所以相机视图对应的值与CameraView相同；VMobileView没有对应的相机视图，排在最后
/// </summary>
public enum ViewState
{
    VFirInterface = 0,  // CameraView.None
    VLayoutView = 1,    // CameraView.LayoutView
    VOverlook = 2,      // CameraView.BirdView
    VFspView = 3,       // CameraView.RoamingView
    VTopView = 4,       // CameraView.TopView
    VBottomView = 5,    // CameraView.BottomView
    VCloseUpView = 10,  // CameraView.GoodsView
    VPavingView = 11,   // CameraView.PavingView
    VVrView = 12,       // CameraView.VRView
    VRecordView = 16,   // CameraView.RecordView
    VMobileView = 17
}
