/*
 * Holds one employee's photo in memory, shrunk to fit within 74 by 98 pixels, together with its
 * image GUID, creation date and changed flag. Load reads the first image row for an employee. Add
 * and Update write through data-layer objects, choosing an insert or an update by whether an image
 * GUID exists yet, and each hands off to the other for that case. Delete removes the stored image
 * and clears this object.
 */
using System;
using System.Drawing;
using garsaTra.DataLayer;
using garsaTra.Common;

namespace garsaTra
{
    public class EmployeeImage : IDisposable
    {
        private Image _image;
        private bool _changed;
        private Guid _employeeGUID = System.Guid.Empty;
        private Guid _imageGUID = System.Guid.Empty;
        private DateTime _createdDate = new DateTime();

        public EmployeeImage()
        {
        }

        public static Size MaxSize
        {
            get { return new Size(74, 98); }
        }

        public Guid EmployeeGUID
        {
            get { return _employeeGUID; }
            set { _employeeGUID = value; }
        }

        public Guid ImageGUID
        {
            get { return _imageGUID; }
            set { _imageGUID = value; }
        }

        public Image Image
        {
            get { return _image; }
            set 
            {
                // The old image is disposed only when a different object is assigned, so
                // reassigning the same one keeps it usable.
                if (_image != value)
                {
                    _changed = true;
                    if (_image != null)
                    {
                        _image.Dispose();
                    }
                }
                _image = value;
                // An oversized image is replaced by a resized copy on every assignment.
                Resize(MaxSize);
            }
        }

        public DateTime CreatedDate
        {
            get { return _createdDate; }
            set { _createdDate = value; }
        }

        public bool Changed
        {
            get { return _changed; }
        }

        public void Resize(Size size)
        {
            if (_image != null)
            {
                // Only shrinks: a 100 by 80 image exceeds the width of 74 and is resized, while a
                // 60 by 90 image is kept.
                if (_image.Width > size.Width || _image.Height > size.Height)
                {
                    _image = Images.Resize(_image, size);
                }
            }
        }

        public Size Size
        {
            get
            {
                Size size = new Size(0, 0);
                if (_image != null)
                {
                    size = _image.Size;
                }
                return size;
            }
        }
        public void Load(Guid employeeGUID)
        {
            _employeeGUID = employeeGUID;
            // An empty employee GUID clears the object instead of querying.
            if (_employeeGUID == System.Guid.Empty)
            {
                Clear();
                return;
            }
            garsaTra.DataLayer.EmployeeImage image = new garsaTra.DataLayer.EmployeeImage();
            using (garsaTraDataSet.ImageDataTable dt = image.Load(employeeGUID))
            {
                if (dt.Rows.Count > 0)
                {
                    // Only the first returned row is used.
                    garsaTraDataSet.ImageRow ir = (garsaTraDataSet.ImageRow)dt.Rows[0];
                    _imageGUID = ir.ImageGUID;
                    _image = Images.ConvertImage(ir.Image);
                    _createdDate = ir.CreatedDate;
                    Resize(MaxSize);
                }
                else
                {
                    Clear();
                }
            }
        }
        
        public void Add()
        {
            if (_employeeGUID == System.Guid.Empty)
            {
                throw new garsaTra.Common.RecordNotFound("EmployeeGUID can not be empty.");
            }

            // An existing image GUID routes to Update. With no GUID and no image nothing is
            // written, but the flag is still reset.
            if (_imageGUID != System.Guid.Empty)
            {
                Update();
            }
            else if (_image != null)
            {
                // The new GUID is kept so later saves go through Update against the same stored
                // image.
                _imageGUID = System.Guid.NewGuid();
                garsaTra.DataLayer.EmployeeImage ei = new garsaTra.DataLayer.EmployeeImage();
                ei.Add(_employeeGUID, _imageGUID, _image);
            }
            _changed = false;
        }

        public void Update()
        {
            if (_employeeGUID != System.Guid.Empty)
            {
                // Add only calls back into Update when the image GUID is set, so this hand-off
                // cannot loop.
                if (_imageGUID == System.Guid.Empty)
                {
                    Add();
                }
                else if (_image == null)
                {
                    // Saving after the image was removed deletes the stored image.
                    Delete();
                }
                else
                {
                    garsaTra.DataLayer.StoredImage si = new garsaTra.DataLayer.StoredImage();
                    si.Update(_imageGUID, _image);
                }
                // With an empty employee GUID nothing is saved and the flag stays as it was.
                _changed = false;
            }
        }

        public void Delete()
        {
            garsaTra.DataLayer.StoredImage si = new garsaTra.DataLayer.StoredImage();
            si.Delete(_imageGUID);
            this.Clear();
        }

        public void RemoveImage()
        {
            // Goes through the setter so the old image is disposed and the flag is raised; a later
            // Update then deletes the stored image.
            this.Image = null;
        }

        public void Clear()
        {
            // Releases the image but keeps the employee GUID, so the object can be reloaded or
            // saved again.
            this.Dispose();
            _imageGUID = System.Guid.Empty;
            _createdDate = new DateTime();
            _changed = false;
        }

        public void Dispose()
        {
            if (_image != null)
            {
                _image.Dispose();
                _image = null;
            }
        }
    }
}
