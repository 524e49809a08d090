/*
 * Singleton controller window that holds the current data source and shows batch progress as
 * "posted/total". Unlike the container window, GetInstance does not show the window. Window_Loaded
 * creates the helper objects, so ChangeOnlyPause and IsControllPause, which go through
 * toolSupport, work only after the window has loaded. UpdateSource parses the source's Data JSON
 * into the options that GetDataSourceOption returns. SetBatchTotalCount starts a batch, and
 * UpdateCount or UpdateSubCount move the position.
 */
using LearnNote.Commom.System;
using LearnNote.Model;
using System;
using System.Windows;

namespace BarragePlug.SystemWindows.Controller
{
    public partial class ControllerWindow : Window
    {
        private static ControllerWindow _this;

        WindowSupport windowSupport;
        public ToolSupport toolSupport;                 //工具支持   窗口加载后创建

        int batchTotalWord = 0;                         //本轮弹幕总数,
        int postCount = 0;                              //当前发送位是第几个

        DataSource dataSource;                          //数据源
        Model.DataSourceOption noteDataSource;           //笔记数据源


        private ControllerWindow()
        {
            InitializeComponent();
        }
      
        public static ControllerWindow GetInstance()
        {
            if (_this == null)
                _this = new ControllerWindow();
            return _this;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            windowSupport = new WindowSupport(this);
            toolSupport = new ToolSupport(this);
        }

        //修改数据源
        public void UpdateSource(DataSource _dataSource)
        {
            // A null source clears both labels but leaves the previous dataSource and options in
            // place.
            if (_dataSource == null) {
                lbMemoryName.Text = "-";
                lbBarrageNum.Text = "-";
                return;
            }
            this.dataSource = _dataSource;
            this.noteDataSource = Newtonsoft.Json.JsonConvert.DeserializeObject<Model.DataSourceOption>(dataSource.Data);

            //修改记忆弹幕
            this.Dispatcher.BeginInvoke(new Action(() => {
                lbMemoryName.Text = dataSource.SourceName;
            }));
        }

        //获取数据源设置
        public Model.DataSourceOption GetDataSourceOption()
        {
            return this.noteDataSource;
        }

        //设置总共数量
        public void SetBatchTotalCount(int count)
        {
            this.batchTotalWord = count;
            // Resets the position, so a new batch counts up again from zero.
            this.postCount = 0;
        }

        //更新总数
        public void UpdateCount()
        {
            this.postCount++;
            // After SetBatchTotalCount(10) and three calls here, the label reads "3/10".
            lbBarrageNum.Text = $"{postCount}/{batchTotalWord}";
        }

        //更新总数
        public void UpdateSubCount()
        {
            this.postCount--;
            lbBarrageNum.Text = $"{postCount}/{batchTotalWord}";
        }

        //由 按键监听 提供
        public void ChangeOnlyPause()
        {
            toolSupport.ChangeOnlyPause();
        }

        //当前是否允许继续
        public bool IsControllPause()
        {
            return toolSupport.controlPause;
        }
    }
}
