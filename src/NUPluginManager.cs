/*
 * Empty singleton: no fields, and its constructor does nothing.
 */
using UnityEngine;

//
// NUPluginManager
//
public class NUPluginManager : NUSingleton<NUPluginManager>
{
    public NUPluginManager(){

	}
 
}
