/*
 * Single shared holder for the main window, local config, three API objects, the note data source
 * and review options, reached through GetInstance. Every property starts null until some other
 * code assigns it.
 */
using LearnNote.Model;
using System.Collections.Generic;
using BarragePlug.Model;
using BarragePlug.api;

namespace BarragePlug.commom
{
    public class DictCache
    {
        public MainWindow     BarrageWindow { get; set; }

        public BarrageConfig  LocalConfig { get; set; }

        public BarrageAPI     BarrageAPI { get; set; }

        public InteractiveAPI InteractiveAPI { get; set; }

        public ConfigAPI      ConfigAPI { get; set; }

        public NoteDataSource DataSource { get; set; }

        public List<ReviewOption> ReviewOptions { get; set; }

        static DictCache _this;

        /// <summary>
        /// A private constructor leaves GetInstance as the only way to obtain the object.
        /// </summary>
        private DictCache() 
        { 
        
        }

        /// <summary>
        /// Creates the instance on the first call and returns that same object on every later call.
        /// </summary>
        public static DictCache GetInstance()
        {
            if(_this == null)
            {
                _this = new DictCache();
            }
            return _this;
        }

    }
}
