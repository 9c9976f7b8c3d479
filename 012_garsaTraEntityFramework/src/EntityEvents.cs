/*
 * Event-argument types that carry either a changed entity, typed dynamic, with a flag saying
 * whether it was saved, or a single Image entity.
 */
using System;
using garsaTra.EntityFramework.Entities;

namespace garsaTra.EntityFramework
{
    public class EntityChangedEventArgs : EventArgs
    {
        public dynamic entity { get; set; }

        public bool EntitySaved { get; set; }

        /// <summary>
        /// When entitySaved is omitted, it is true.
        /// </summary>
        public EntityChangedEventArgs(dynamic _entity, bool entitySaved = true)
        {
            entity = _entity;
            EntitySaved = entitySaved;
        }
    }

    public class ImageEventArgs : EventArgs {
        public Image imageEntity { get; set; }

        public ImageEventArgs(Image newImage) {
            imageEntity = newImage;
        }
    }
}
