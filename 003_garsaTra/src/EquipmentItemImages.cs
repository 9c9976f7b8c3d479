/*
 * Holds the image rows for one equipment item in a typed table and saves them through the data
 * layer. Load replaces the table, Changed reports pending row edits, and Update writes them and
 * then accepts them, so Changed goes back to false.
 */
using System;
using garsaTra.Common;
using garsaTra.DataLayer;
using garsaTraDataLayer = garsaTra.DataLayer;

namespace garsaTra
{
    public class EquipmentItemImages : IDisposable
    {
        private Guid _equipmentItemGUID = Guid.Empty;

        public EquipmentItemImages()
        {
        }

        public EquipmentItemImages(Guid EquipmentItemGUID)
        {
            _equipmentItemGUID = EquipmentItemGUID;
        }

        public Guid EquipmentGUID
        {
            get { return _equipmentItemGUID; }
            set { _equipmentItemGUID = value; }
        }

        public bool Changed
        {
            get
            {
                // GetChanges returns null when no row has been added, edited or deleted since the
                // last accept, so an unloaded or unchanged table gives false.
                return (_images != null ?_images.GetChanges() != null : false);
            }
        }

        private garsaTraDataSet.ImageDataTable _images;
        public garsaTraDataSet.ImageDataTable Items
        {
            get { return _images; }
        }

        public void Load()
        {
            // The previous table is disposed before the new one is loaded.
            this.Dispose();

            if (_equipmentItemGUID != Guid.Empty)
            {
                garsaTraDataLayer.EquipmentItemImages ei = new garsaTraDataLayer.EquipmentItemImages();
                _images = ei.Load(_equipmentItemGUID);
            }
            else
            {
                // With no GUID, an empty table lets a new item collect images before it has been
                // saved.
                _images = new garsaTraDataSet.ImageDataTable();
            }
        }

        public void Load(Guid EquipmentItemGUID)
        {
            _equipmentItemGUID = EquipmentItemGUID;
            this.Load();
        }

        public void Update()
        {
            // Saving needs the owning item's GUID; EquipmentItem sets it before calling Update.
            if (_equipmentItemGUID == Guid.Empty)
                throw new RecordNotFound("EquipmentGUID cannot be empty.");

            garsaTraDataLayer.EquipmentItemImages e = new garsaTraDataLayer.EquipmentItemImages();
            e.Update(_equipmentItemGUID, _images);
            _images.AcceptChanges();
        }

        public void Clear()
        {
            _equipmentItemGUID = Guid.Empty;

            _images.Clear();
            _images.AcceptChanges();
        }

        public void Dispose()
        {
            if (this._images != null)
            {
                this._images.Dispose();
                this._images = null;
            }
        }
    }
}
