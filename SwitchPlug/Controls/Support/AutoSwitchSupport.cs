/*
 * Drives automatic switching of a SwitchView with a one-second DispatcherTimer that counts down
 * from basic.switchTime. A tick is skipped while the view is paused or hovered, while the main
 * window is not visible, or when auto-switching is turned off. At zero it either moves the view
 * onto itself or advances to the next item, depending on switchType. Timer_Tick never restores the
 * count itself, so ZeroTime has to be called to start a new countdown. Until then, every counted
 * tick acts again.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SwitchPlug.Controls.Support
{
    public class AutoSwitchSupport   
    {
        /// <summary>
        /// Created and started in the constructor and never stopped here, so ticks keep arriving
        /// for the life of this object.
        /// </summary>
        System.Windows.Threading.DispatcherTimer timer=null;
        SwitchView switchView;
        /// <summary>
        /// Seconds left before the next switch; counted down only on ticks that pass every check in
        /// Timer_Tick.
        /// </summary>
        int remainTime;
        /// <summary>
        /// Number of completed countdowns, used by the loopN modes to decide when to advance.
        /// </summary>
        long switchCount = 0;

        public AutoSwitchSupport(SwitchView _view)
        {
            switchView = _view;
            remainTime = Commom.Cache.DictCache.GetInstance().config.basic.switchTime;
            timer = new System.Windows.Threading.DispatcherTimer();
            timer.Interval = TimeSpan.FromSeconds(1);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        private void Timer_Tick(object sender, EventArgs e)
        {
            if (switchView.keepPause)
            {
                return;
            }
            if (switchView.mouseHovering)
            {
                return;
            }
            if (Commom.Cache.DictCache.GetInstance().mainWindow.Visibility != Visibility.Visible)
            {
                return;
            }
            if (Commom.Cache.DictCache.GetInstance().config == null)
            {
                return;
            }

            // A switchTime of zero or less turns auto-switching off. The count then neither drops
            // nor fires.
            if (Commom.Cache.DictCache.GetInstance().config.basic.switchTime <= 0)
            {
                return;
            }

            remainTime--;


            if (remainTime <= 0)
            {
                var switchType = Commom.Cache.DictCache.GetInstance().config.basic.switchType;
                switchCount++;
                // For "loopN" (N from 2 to 5), the item is replayed with MoveSelf on each count
                // not divisible by N, and MoveNext runs on the Nth. For example, with "loop3",
                // counts 1 and 2 replay and count 3 advances. "loop" replays every time, and any
                // other value advances every time.
                if (switchType == "loop")
                {
                    switchView.MoveSelf();
                }
                else if (switchType == "loop2" && switchCount %2!=0)
                {
                    switchView.MoveSelf();
                }
                else if (switchType == "loop3" && switchCount % 3 != 0)
                {
                    switchView.MoveSelf();
                }
                else if (switchType == "loop4" && switchCount % 4 != 0)
                {
                    switchView.MoveSelf();
                }
                else if (switchType == "loop5" && switchCount % 5 != 0)
                {
                    switchView.MoveSelf();
                }
                else
                {
                    switchView.MoveNext();
                }
            }
        }

        /// <summary>
        /// 时间重置为0
        /// </summary>
        public void ZeroTime()
        {
            // Restores the full countdown from the current config, so a changed switchTime takes
            // effect from the next countdown.
            remainTime = Commom.Cache.DictCache.GetInstance().config.basic.switchTime;
        }

    }
}
