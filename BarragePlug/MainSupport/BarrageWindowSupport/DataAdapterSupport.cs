/*
 * A background thread repeatedly pulls batches of barrage items from the window's data API and
 * feeds them to the barrage controller. Each pass waits until the controller has finished
 * initializing and is idle. It then fetches a batch and publishes it to DictCache and the
 * controller window. It stamps each item with the source id, loads that source's review options
 * and queues every item. Before the next pass it waits for the controller to drain again and
 * pauses for 3 seconds. Exceptions are printed to the console and the loop continues.
 */
using BarragePlug.commom;
using BarragePlug.SystemWindows.Controller;
using LearnNote.Model;
using Newtonsoft.Json;
using System;
using System.Threading;
namespace BarragePlug.MainSupport.BarrageWindowSupport
{
    /// <summary>
    /// 数据适配
    /// </summary>
    public class DataAdapterSupport
    {
        /// <summary>
        /// 主窗口
        /// </summary>
        private MainWindow barrageWindow;

        public DataAdapterSupport(MainWindow _barrageWindow)
        {
            barrageWindow = _barrageWindow;

            // The window is assigned before the thread starts because ThreadProcess reads
            // barrageWindow as soon as it runs.
            StartAdapterThread();
        }
        

        /// <summary>
        /// 开启适配线程
        /// 主要是通过数据服务器查找数据
        ///  停止占用，没有新的内容自动加载新的数据 
        ///  切换占用，开启该线程
        /// </summary>
        private void StartAdapterThread()
        {
            Thread adapterThread = new Thread(ThreadProcess);
            // A background thread does not keep the process alive after the foreground threads
            // end, so this endless loop needs no shutdown signal.
            adapterThread.IsBackground = true;
            adapterThread.Start();
        }
        
        /// <summary>
        /// 工作线程
        /// </summary>
        private async void ThreadProcess()
        {
            do
            {
                try
                {
                    while (barrageWindow.barrageController.IsInitOver() == false)
                    {
                        Thread.Sleep(1000);
                    }

                    while (barrageWindow.barrageController.IsFreeStatus() == false)
                    {//弹幕控件还在工作状态
                        Thread.Sleep(1000);
                    }
                    

                    var result = await barrageWindow.barrageAPI.GetDataSource();
                    // A null result waits 1 second, then continue still passes through finally, so
                    // a retry comes about 4 seconds later.
                    if (result == null)
                    {
                        Thread.Sleep(1000);
                        continue;
                    }

                    DictCache.GetInstance().DataSource = result;

                    ControllerWindow.GetInstance().UpdateSource(result.source);
                    ControllerWindow.GetInstance().SetBatchTotalCount(result.listData.Count);

                    // An empty batch is still published, so the controller window shows a count of
                    // 0, and the loop simply retries after the finally delay.
                    if (result.listData.Count == 0)
                    {
                        continue;
                    }
                    result.listData.ForEach(p =>
                    {
                        // Every item carries the source id of the batch it came from.
                        p.BookId = result.source.SourceId;
                    });

                    // Review options are fetched once per batch, for that batch's source, before
                    // any of its items reach the controller.
                    DictCache.GetInstance().ReviewOptions = await DictCache.GetInstance().ConfigAPI.GetReviewOption(result.source.SourceId);
                    foreach (var v in result.listData)
                    {
                        barrageWindow.barrageController.AddBarrage(v);
                    }

                    // Waiting here until the controller is idle again keeps two batches from being
                    // on screen at the same time.
                    while (barrageWindow.barrageController.IsFreeStatus() == false)
                    {//弹幕控件还在工作状态
                        Thread.Sleep(1000);
                    }
                }
                catch(Exception ex)
                {
                    Console.WriteLine("加载弹幕数据失败: " + ex.Message);
                }
                finally
                {
                    // Finally runs on every path, including continue and exceptions, so each pass
                    // ends with a 3-second pause.
                    Thread.Sleep(3000);
                }
            } while (true);
        }
    }
}
