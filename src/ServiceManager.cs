using UnityEngine;

namespace calvolor.services
{
    /// <summary>
    /// Hands out the game's services; each service is the one component of its type in the scene.
    /// </summary>
    public class ServiceManager
    {
        private static ServiceManager instance;

        public static ServiceManager GetInstance()
        {
            if (instance == null)
            {
                instance = new ServiceManager();
            }
            return instance;
        }

        /// <summary>
        /// Looks the service up each time, because scene loads replace the objects.
        /// </summary>
        public T GetService<T>() where T : Component
        {
            return Object.FindObjectOfType<T>();
        }
    }
}
