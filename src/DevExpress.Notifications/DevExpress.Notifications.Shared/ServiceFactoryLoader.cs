/*
 * Loads a factory type by name from another assembly and creates it with its parameterless
 * constructor. On any failure it logs the exception and returns null.
 */
using System;
using System.Reflection;
using DevExpress.Diagnostics;

namespace DevExpress.Notifications {
    public interface IDXVSNotificationService {
        void Start(object serviceProvider);
        void Stop();
    }

    public interface IDXVSNotificationServiceFactory {
        IDXVSNotificationService CreateDXVSNotificationService();
    }

    public class ServiceFactoryLoader {
        AssemblyName GetAssemblyFullName(string assemblyName) {
            // The request copies this assembly's version, culture and public key token and changes
            // only the name. CodeBase is cleared so that loading goes by identity rather than by
            // this file's location.
            AssemblyName result = typeof(ServiceFactoryLoader).Assembly.GetName();
            result.Name = assemblyName;
            result.CodeBase = null;
            return result;
        }
        public T LoadServiceFactory<T>(string assemblyName, string typeName) where T : class {
            try {
                Assembly assembly = Assembly.Load(GetAssemblyFullName(assemblyName));
                // Passing true to GetType makes a missing type throw, so it ends in the catch
                // block; a failed cast to T ends there too.
                return (T)Activator.CreateInstance(assembly.GetType(typeName, true));
            } catch(Exception e) {
                Log.SendException(e);
                return null;
            }
        }
    }
}
