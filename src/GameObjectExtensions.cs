/*
 * Component lookups that log an error naming the missing type and GameObject but still return
 * null. Callers get Unity's normal result plus a log line.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    public static T GetComponentSafe<T>(this GameObject self) where T : Component
    {
        T component = self.GetComponent<T>();
        return self.CheckComponent<T>(component);
    }

    public static T GetComponentInChildrenSafe<T>(this GameObject self, bool includeInactive = false) where T : Component
    {
        if(includeInactive)
        {
            T component = null;
            // GetComponentsInChildren(true) also searches inactive descendants and the object
            // itself. The first match is taken, or null when the array is empty.
            T[] components = self.GetComponentsInChildren<T>(includeInactive);
            if(components.Length > 0)
            {
                component = components[0];
            }
            return self.CheckComponent<T>(component);
        }
        else
        {
            // This path finds components on active objects only.
            T component = self.GetComponentInChildren<T>();
            return self.CheckComponent<T>(component);
        }
    }

    private static T CheckComponent<T>(this GameObject self, T component) where T : Component
    {
        if(component == null)
        {
            Debug.LogError("No Component \"" + typeof(T) + "\" found on GameObject \"" + self.name + "\"");
        }
        return component;
    }
}
