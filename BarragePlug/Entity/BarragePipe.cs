using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace BarragePlug.Entity
{
    /// <summary>
    /// State for one horizontal lane of scrolling items, including the position and width of its
    /// last item.
    /// </summary>
    public class BarragePipe
    {
        /// <summary>
        /// 偏移量
        /// </summary>
        public double TransX { get; set; }
        /// <summary>
        /// 视图对象
        /// </summary>
        public Canvas PipeView { get; set; }
        /// <summary>
        /// 位置坐标转换
        /// </summary>
        public TranslateTransform Trans { get; set; }
        /// <summary>
        /// 弹幕总数
        /// </summary>
        public int BarrageCount { get; set; }
        /// <summary>
        /// 运行状态
        /// </summary>
        public int RunState { set; get; }
        /// <summary>
        /// 动画控制器
        /// </summary>
        public Storyboard AnimationController { get; set; }
        /// <summary>
        ///  最后一个弹幕的位置
        /// </summary>
        public double LastBarrageLeft { get; set; }
        /// <summary>
        /// 最后一个弹幕的宽度
        /// </summary>
        public double LastBarrageWidth { get; set; }
    }
}
