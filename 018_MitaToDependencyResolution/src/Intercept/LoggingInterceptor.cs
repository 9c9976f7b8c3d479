/*
 * Ninject interceptor that traces the start and completion of each intercepted call through the
 * NLog logger named MethodInterceptLogger. It logs any exception at error level and then rethrows
 * it.
 */
using System;
using NLog;
using Ninject.Extensions.Interception;

namespace MitaTo.DependencyResolution.Intercept
{
   public class LoggingInterceptor : IInterceptor
   {
      private static readonly Logger Logger = LogManager.GetLogger("MethodInterceptLogger");

      public void Intercept(IInvocation invocation)
      {
         var methodName = MethodName(invocation);

         try
         {
             var invokingMsg = string.Format("Method {0} starting", methodName);
             LogMessage(invokingMsg);
             invocation.Proceed();
             LogMessage(string.Format("Method {0} completed", methodName));
         }
         catch (Exception e)
         {
             Logger.ErrorException( string.Format("Method {0} exception occurred: {1}", methodName ,e.Message),e);
                // A bare throw keeps the original stack trace, so callers see the same exception
                // they would get without interception.
                throw;
         }
      }

      private static string MethodName(IInvocation invocation)
      {
          // The target is joined through its ToString; for example, a Repo instance without an
          // overridden ToString gives "NS.Repo.Save".
          if (invocation.Request.Target != null)
              return invocation.Request.Target + "." + invocation.Request.Method.Name;
          
          return invocation.Request.Method.Name;
      }

      private static void LogMessage(string message)
      {
         Logger.Trace(message);
      }
   }
}
