/// <summary>
/// 2D户型绘制的状态，LineDraw.State
/// </summary>
public enum DrawState
{
    none,//无绘制
    drawline,//画墙线
    drawrect,//画房间
    dragpoint,//拖动点
    dragline,//拖动线
    dragRect,//拖动面
    dragwidget,//拖动门窗
    dragStructuralPart//拖动构件
}
