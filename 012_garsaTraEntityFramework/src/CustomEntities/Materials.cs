/*
 * Loads materials into a four-column DataTable exposed through IDataModifiable. Each load opens a
 * new QueryRepository in a using block, so it is disposed as soon as the table is filled. Load
 * takes every material. LoadActiveOnly takes only those whose Status is 1 and returns this
 * instance for chaining. Status itself is not copied into the table. The modifying members do
 * nothing, Changed is always false, and DataRow is always null.
 */
using System;
using System.Data;
using System.Linq;

using garsaTra.DataLayer;
using garsaTra.EntityFramework.Entities;
using garsaTra.EntityFramework.QueryRepository;

namespace garsaTra.EntityFramework.CustomEntities
{
    public class Materials : IDataModifiable
    {
        private readonly DataTable _dtMaterial = new DataTable();

        public Materials()
        {
            _dtMaterial.Columns.Add("MaterialGUID", typeof(Guid));
            _dtMaterial.Columns.Add("MaterialId", typeof(string));
            _dtMaterial.Columns.Add("Name", typeof(string));
            _dtMaterial.Columns.Add("Description", typeof(string));
        }

        private void GetMaterials(bool activeOnly)
        {
            using (var repo = new QueryRepository.QueryRepository())
            {
                var materials =
                    (activeOnly
                         ? repo.GetAll<Material>().Where(x => x.Status == 1).ToList()
                         : repo.GetAll<Material>().ToList());

                // Clearing before the fill makes repeated loads replace the rows instead of
                // appending duplicates.
                _dtMaterial.Clear();

                foreach (var material in materials)
                {
                    var row = _dtMaterial.NewRow();
                    row["MaterialGUID"] = material.MaterialGUID;
                    // The entity's MaterialNumber is stored under the column named MaterialId, so
                    // readers of the table must use that column name.
                    row["MaterialId"] = material.MaterialNumber;
                    row["Name"] = material.Name;
                    row["Description"] = material.Description;
                    _dtMaterial.Rows.Add(row);
                }
            }
        }

        public Materials LoadActiveOnly()
        {
            GetMaterials(true);
            return this;
        }

        #region IData Members

        public void Load()
        {
            GetMaterials(false);
        }

        public void Clear()
        {
            //Not needed
        }

        public DataTable DataTable
        {
            get { return _dtMaterial; }
        }

        #endregion

        #region IDataModifiable Members

        public void Add()
        {
            //Not allowed
        }

        public void Update()
        {
            //Not allowed
        }

        public void Delete()
        {
            //Not allowed
        }

        public bool Changed
        {
            get { return false; }
        }

        public DataRow DataRow
        {
            get { return null; }
        }

        #endregion

        /// <summary>
        /// Does nothing. The repository is already disposed at the end of each GetMaterials call.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
