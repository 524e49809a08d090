/*
 * A user control for one barrage entry that holds its NoteItem and hands its behaviour to five
 * helper objects, each given a reference back to this view. BindModel creates the helpers, so it
 * must run before UpdateView, ExcuteTrigger or a deselect through Selected, because all of these
 * call into those helpers. Selecting shows the selection border and the answer label. Deselecting
 * hides the border and re-renders through the view helper.
 */
using BarragePlug.commom;
using LearnNote.Model;
using System.Windows;
using System.Windows.Controls;

namespace BarragePlug.BarrageItem
{
    /// <summary>
    /// 弹幕条目视图
    /// </summary>
    public partial class BarrageItemView : UserControl
    {
        public BarrageItemView() : base()
        {
            InitializeComponent();
        }

        /// <summary>
        /// All five helpers stay null until BindModel runs.
        /// </summary>
        public DataViewSupport viewSupport;
        public MouseSupport mouseSupport;
        public AnimationSupport animationSupport;
        public BarrageTriggerSupport triggerSupport;
        public ShowFieldSupport showFieldSupport;

        public NoteItem DataModel { get; set; }

        bool selected = false;
        public bool Selected
        {
            set
            {
                selected = value;
                borderSelectedFlag.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                if(value)
                {
                    lbAnswer.Visibility = Visibility.Visible;
                }else
                {
                    // Rather than collapsing lbAnswer here, a deselect hands back to UpdateView,
                    // which throws if BindModel has not yet created viewSupport.
                    UpdateView();
                }
            }
            get { return selected; }
        }

        public double ExcuteTriggerX { get; set; } = 100000;

        /// <summary>
        /// 绑定数据
        /// </summary>
        /// <param name="model"></param>
        public void BindModel(NoteItem model)
        {
            this.DataModel = model;
            // The helpers are built before the two calls below because both of those calls go
            // through viewSupport.
            viewSupport = new DataViewSupport(this);
            mouseSupport = new MouseSupport(this);
            animationSupport = new AnimationSupport(this);
            triggerSupport = new BarrageTriggerSupport(this);
            showFieldSupport = new ShowFieldSupport(this);
            viewSupport.UpdateView();
            viewSupport.UpdateStyle();
        }

        /// <summary>
        /// 刷新视图
        /// </summary>
        public void UpdateView(string type = "")
        {
            viewSupport.UpdateView(type);
        }

        /// <summary>
        /// 触发器执行
        /// </summary>
        /// <param name="eventKey"></param>
        public void ExcuteTrigger(string eventKey)
        {
            triggerSupport.ExcuteTrigger(eventKey);
        }

        /// <summary>
        /// 设置高亮文本
        /// </summary>
        public void SetHighText(string high, string tip)
        {
            this.lbText.HiTip = tip;
            this.lbText.HiText = high;
        }

        /// <summary>
        /// 弹幕结束
        /// </summary>
        public void EndedBarrage()
        {
            // Removes every entry in the shared list with this item's WordId, so duplicates of the
            // same word go too; the view itself is not removed here.
            DictCache.GetInstance().DataSource.listResItem.RemoveAll(p => p.WordId == DataModel.WordId);
        }
    }
}
