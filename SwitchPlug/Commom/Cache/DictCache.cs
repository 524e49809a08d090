/*
 * A lazily created single instance holds the config, data source, review options, main window and
 * API clients, so callers share one set of state through GetInstance.
 */
using LearnNote.Model;
using SwitchPlug.Commom.API;
using SwitchPlug.Model.Config;
using System.Collections.Generic;

namespace SwitchPlug.Commom.Cache
{
    /// <summary>
    /// Shared holder for the config, the loaded words and the API clients.
    /// </summary>
    public class DictCache
    {
        private static DictCache _this;

        private DictCache()
        {
        }

        public static DictCache GetInstance()
        {
            if (_this == null)
            {
                _this = new DictCache();
            }
            return _this;
        }

        /// <summary>
        /// Stays null until the config load sets it, so readers check it before dereferencing.
        /// </summary>
        public PlugConfig config { get; set; }

        public MainWindow mainWindow { get; set; }

        public NoteDataSource dataSource { get; set; }

        public List<ReviewOption> ReviewOptions { get; set; }

        public ConfigAPI configAPI { get; set; }

        public DataSourceAPI dataSourceAPI { get; set; }

        public InteractiveAPI interactiveAPI { get; set; }
    }
}
