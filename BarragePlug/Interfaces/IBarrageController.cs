/*
 * Operations a barrage controller exposes: setup and an init check, adding items, pausing and
 * resuming all items, content and alpha updates, removal by hash code, handing over pending items
 * and teardown.
 */
using LearnNote.Model;
using System.Collections.Generic;

namespace BarragePlug.Interfaces
{
    public interface IBarrageController
    {
        void InitBarrage();

        void AddBarrage(NoteItem barrageData);

        void PauseAll();

        void ResumeAll();

        bool IsInitOver();

        /// <summary>
        /// 需要吧未完整展示的弹幕换过来
        /// </summary>
        /// <returns></returns>
        bool IsFreeStatus();

        /// <summary>
        /// 同步所有弹幕内容、外观信息
        /// </summary>
        /// <param name="type"></param>
        void UpdateBarrage(string type = "");

        void UpdateBarrageAlpha(double alpha);

        void RemoveBarrage(int hashcode);

        List<NoteItem> TransferPendingData();

        void Destory();
    }
}
