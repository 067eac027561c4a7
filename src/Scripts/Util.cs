/*
 * Throws when FindObjectsOfType finds more than one object of the given type in the scene.
 */
using System;
using System.Diagnostics;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Util
{
    public static void CheckIfUniqueObject(Type type) {
        
        var obj = UnityEngine.Object.FindObjectsOfType(type);
        if (obj.Length > 1)
        {
            throw new Exception("There is more than one " + type.Name + " in the scene!");
        }

    }


}
