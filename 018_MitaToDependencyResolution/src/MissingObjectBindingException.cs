/*
 * Thrown by IoC.Get<T> when Ninject cannot activate the requested type.
 */
using System;

namespace MitaTo.DependencyResolution
{
   public class MissingObjectBindingException : Exception
   {
      public MissingObjectBindingException(string message) : base(message)
      {
      }
   }
}
