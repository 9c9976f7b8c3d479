/*
 * Event handler signatures for entity changes and image changes. The three entity handlers take
 * EntityChangedEventArgs and the two image handlers take ImageEventArgs.
 */
namespace garsaTra.EntityFramework
{
   public delegate void EntityAddedEventHandler(object sender, EntityChangedEventArgs e); 
   public delegate void EntityRemovedEventHandler(object sender, EntityChangedEventArgs e);
   public delegate void EntityChangedEventHandler(object sender, EntityChangedEventArgs e);
   public delegate void ImageAddedEventHandler(object sender, ImageEventArgs e);
   public delegate void ImageDeletedEventHandler(object sender, ImageEventArgs e);
   
}
