using System;
using System.Collections.Generic;

namespace FingerWorksSLXNA
{
    /// <summary>
    /// Provides audio/graphics access.
    /// </summary>
    public class AppServiceProvider : IServiceProvider
    {
        /// <summary>
        /// This is the list of resolved services.  Normally the Game class would do this for you, but in this 
        /// scenario you have to do it manually (if you wanted to have Song.FromStream for example).
        /// </summary>
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type serviceType, object service)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }
            if (service == null)
            {
                throw new ArgumentNullException("service");
            }
            if (!serviceType.IsAssignableFrom(service.GetType()))
            {
                throw new ArgumentException("service does not match the specified serviceType");
            }
            // Each type maps to at most one service; registering the same type again throws
            // ArgumentException from the dictionary.
            services.Add(serviceType, service);
        }

        public object GetService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }
            // An unregistered type throws KeyNotFoundException here rather than returning null.
            return services[serviceType];
        }

        public void RemoveService(Type serviceType)
        {
            if (serviceType == null)
            {
                throw new ArgumentNullException("serviceType");
            }
            // Removing a type that was never registered does nothing.
            services.Remove(serviceType);
        }
    }
}
