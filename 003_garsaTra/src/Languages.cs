/*
 * Loads the language table from the data layer on first use and exposes it through the
 * selection-list interface. Items loads on demand, while DataTable only returns what is already
 * held. Load and Clear both go through Dispose, so the previous table is released before a new one
 * is taken.
 */
using System;
using System.Data;
using System.Data.SqlClient;


using garsaTra.DataLayer;

namespace garsaTra
{
    /// <summary>
    /// Get's the list of Languages currently supported
    /// </summary>
    public class Languages : garsaTra.ISelectionList, IDisposable
    {
        garsaTra.DataLayer.garsaTraDataSet.LanguageDataTable _languages;

        public Languages()
		{
		}

        public garsaTra.DataLayer.garsaTraDataSet.LanguageDataTable Items
        {
            get
            {
                // Loads only when no table is held, so the first read after Clear or Dispose
                // reloads from the database.
                if (_languages == null)
                    Load();
                return _languages;
            }
        }

        public DataRow DataRow
        {
            get{ return null; }
        }

        public DataTable DataTable
        {
            // Unlike Items, this never triggers a load, so it is null until Items or Load has run.
            get { return _languages; }
        }

        /// <summary>
        /// Calls dispose.
        /// </summary>
        public void Clear()
        {
            this.Dispose();
        }

        /// <summary>
        /// Loads the Languages from the database
        /// </summary>
        public void Load()
        {
            this.Dispose();
            garsaTra.DataLayer.Languages language = new garsaTra.DataLayer.Languages();
            _languages = language.Load();
            language = null;
        }

        public void LoadSelectionList()
        {            
        }

        /// <summary>
        /// Disposes of the open data objects.
        /// </summary>
        public void Dispose()
        {
            if (_languages != null)
            {
                _languages.Dispose();
                _languages = null;
            }
        }
    }
}
