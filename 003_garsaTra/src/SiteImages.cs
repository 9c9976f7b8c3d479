using System;
using System.Drawing;

using garsaTra.DataLayer;
using garsaTra.Common;

namespace garsaTra
{
    public class SiteImages : IDisposable
    {
        private DataLayer.garsaTraDataSet.ImageDataTable _images;
        private Guid _siteGUID = Guid.Empty;

        public SiteImages()
        { }

        public SiteImages(Guid siteGUID)
        {
            _siteGUID = siteGUID;
        }

        /// <summary>
        /// Gets and sets the SiteGUID
        /// </summary>
        public Guid SiteGUID
        {
            get
            {
                return _siteGUID;
            }
            set
            {
                _siteGUID = value;
            }
        }

        /// <summary>
        /// Checks for Changed Data in Images.
        /// </summary>
        public bool Changed
        {
            get
            {
                return (_images != null && _images.GetChanges() != null);
            }
        }

        /// <summary>
        /// Returns a reference to the image table
        /// </summary>
        public DataLayer.garsaTraDataSet.ImageDataTable Items
        {
            get
            {
                return _images;
            }
        }

        /// <summary>
        /// Loads all image records for the SiteGUID.
        /// </summary>
        public void Load()
        {
            // Load drops the current table first, so any unsaved changes in it are lost.
            this.Dispose();

            if (_siteGUID != Guid.Empty)
            {
                DataLayer.SiteImages dataLayer = new DataLayer.SiteImages();
                _images = dataLayer.Load(_siteGUID);
            }
            else
            {
                // With no site set an empty table is created instead of querying, so Items is
                // never null after Load.
                _images = new DataLayer.garsaTraDataSet.ImageDataTable();
            }
        }

        /// <summary>
        /// Loads all image records for the SiteGUID.
        /// </summary>
        public void Load(Guid siteGUID)
        {
            _siteGUID = siteGUID;
            this.Load();
        }

        /// <summary>
        /// Updated all Images for the SiteGUID.
        /// </summary>
        public void Update()
        {
            // Update requires a site; it also needs Load to have run first, since the table is
            // saved and then accepted.
            if (_siteGUID == Guid.Empty)
                throw new RecordNotFound("SiteGUID can not be empty.");

            DataLayer.SiteImages dataLayer = new DataLayer.SiteImages();
            dataLayer.Update(_siteGUID, _images);
            // Accepting after the save resets Changed to false.
            _images.AcceptChanges();
        }

        /// <summary>
        /// Clears the Image table and sets _siteGUID to empty.
        /// </summary>
        public void Clear()
        {
            _siteGUID = Guid.Empty;
            // Clear assumes Load has run; with no table loaded this throws.
            _images.Clear();
            _images.AcceptChanges();
        }

        public void Dispose()
        {
            if (_images != null)
            {
                _images.Dispose();
                _images = null;
            }
        }
    }
}
