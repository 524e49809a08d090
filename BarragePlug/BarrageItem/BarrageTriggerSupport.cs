/*
 * Maps a trigger key to a playback action on its barrage item. Each playback calls the mouse
 * helper's enter handler first and its leave handler only after the awaited playback finishes.
 * Keys other than the two matched ones do nothing.
 */
using LearnNote.Commom.Event;
using LearnNote.Model;
using System;

namespace BarragePlug.BarrageItem
{
    /// <summary>
    /// 弹幕触发器支持
    /// </summary>
    public class BarrageTriggerSupport
    {
        BarrageItemView barrage;
        public BarrageTriggerSupport(BarrageItemView _barrage)
        {
            barrage = _barrage;
        }

        /// <summary>
        /// 触发器触发
        /// </summary>
        /// <param name="eventKey"></param>
        public void ExcuteTrigger(string eventKey)
        {
            // Exact, case-sensitive string comparison; any other key, including null, falls
            // through both branches.
            if(eventKey == "PlaySound")
            {
                PlaySound();
            }else if(eventKey == "PlayWordWithTrans")
            {
                PlayWordWithTrans();
            }

        }

        /// <summary>
        /// 播放单词或者文本
        /// </summary>
        private async void PlaySound()
        {
            // The handlers are called directly with null sender and arguments instead of being
            // raised by a real mouse event.
            barrage.mouseSupport.Barrage_MouseEnter(null,null);
            await barrage.mouseSupport.PlaySound();
            barrage.mouseSupport.Barrage_MouseLeave(null, null);
        }

        /// <summary>
        /// 播放单词含义
        /// </summary>
        private async void PlayWordWithTrans()
        {
            barrage.mouseSupport.Barrage_MouseEnter(null, null);
            await barrage.mouseSupport.PlayWordWithTrans();
            // Runs only after the awaited playback has finished, so the enter and leave calls
            // bracket the whole playback.
            barrage.mouseSupport.Barrage_MouseLeave(null, null);
        }
    }
}
