/*
 * Declares an image-table holder that meets the IDataModifiable and IDisposable contracts. Dispose
 * releases the held image table and clears the field when one is set. Every other member,
 * including Load, Update, Clear and the Changed, DataRow and DataTable getters, throws
 * System.Exception when called, so code that handles these interfaces generically should only
 * dispose this type.
 */
using System;
using System.Data;

using garsaTra.DataLayer;
using garsaTra.Common;


namespace garsaTra
{
    public class SitePictures : IDataModifiable, IDisposable
    {

        private DataLayer.garsaTraDataSet.ImageDataTable _images;

        #region IDisposable Members

        /// <summary>
        /// Nulling the field after disposal lets Dispose run more than once without error.
        /// </summary>
        public void Dispose()
        {
            if (_images != null)
            {
                _images.Dispose();
                _images = null;
            }
        }

        #endregion

        #region IDataModifiable Members

        public void Add()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Update()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Delete()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public bool Changed
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion

        #region IData Members

        public System.Data.DataRow DataRow
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        public void Load()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public void Clear()
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public System.Data.DataTable DataTable
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        #endregion
    }
}
