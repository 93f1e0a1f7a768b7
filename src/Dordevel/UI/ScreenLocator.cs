/*
 * Finds a screen instance by exact runtime type. It tries the cache of screens already handed out,
 * then every loaded AbstractScreen object including prefab assets, then prefabs under
 * _resourcesPath in Resources. Prefab assets are instantiated, and objects already in a scene are
 * used as they are. Each found screen is initialized once and cached until ResetCreated, which
 * ScreenController calls on every scene load.
 */
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Dordevel.UI
{
    class ScreenLocator
    {
        /// <summary>
        /// Screens already initialized and handed out; HasScreenInList lets ScreenController leave
        /// these active.
        /// </summary>
        private readonly List<IScreen> _createdScreenList = new List<IScreen>();
        private readonly string _resourcesPath;

        public ScreenLocator(string resourcesPath)
        {
            _resourcesPath = resourcesPath;
        }

        public bool HasScreenInList(IScreen screen)
        {
            return _createdScreenList.Contains(screen);
        }
        
        public IScreen FindScreenOfType<T>() where T : IScreen
        {
            return FindScreenOfType(typeof(T));
        }

        /// <summary>
        /// Logs an error and returns null when no source has the type; a subclass does not match,
        /// since each comparison uses GetType().
        /// </summary>
        public IScreen FindScreenOfType(Type type)
        {
            IScreen screen = TryFindScreenInCreated(type) ??
                             TryFindScreenAtSceneOrPrefab(type);

            if(screen == null)
                screen = TryFindScreenAtResources(type);
            
            if (screen == null)
                Debug.LogError($"Unable to find screen {type}");
            
            return screen;
        }

        /// <summary>
        /// Duplicates are ignored, so Init runs once per screen until ResetCreated empties the
        /// list.
        /// </summary>
        public void AddScreenToCreated(IScreen screen)
        {
            if (_createdScreenList.Contains(screen))
                return;

            screen.Init();
            _createdScreenList.Add(screen);
        }
        
        private IScreen TryFindScreenInCreated(Type type)
        {
            // A destroyed screen is null only to UnityEngine.Object's ==, not to the interface's.
            _createdScreenList.RemoveAll(item => item == null || item is UnityEngine.Object obj && obj == null);

            // The first cached screen whose exact type matches wins.
            for (int i = 0; i < _createdScreenList.Count; i++)
            {
                if (_createdScreenList[i].GetType() == type)
                    return _createdScreenList[i];
            }
            
            return null;
        }
        
        private IScreen TryFindScreenAtSceneOrPrefab(Type type)
        {
            AbstractScreen screen = null;

            // Resources.FindObjectsOfTypeAll also returns inactive scene objects and loaded assets
            // such as prefabs.
            var screenPrefabList = Resources.FindObjectsOfTypeAll<AbstractScreen>();
                
            for (int i = 0; i < screenPrefabList.Length; i++)
            {
                if(screenPrefabList[i].GetType() != type)
                    continue;
                
                // An object with no scene name is an asset, not a scene instance, so a copy is
                // made and used instead.
                if (string.IsNullOrEmpty(screenPrefabList[i].gameObject.scene.name))
                {
                    var obj = GameObject.Instantiate(screenPrefabList[i].gameObject);
                    screen = obj.GetComponent<AbstractScreen>();                        
                }
                else
                {
                    screen = screenPrefabList[i];
                }

                // Only the first matching object in the array is used.
                break;
            }

            if(screen != null)
                AddScreenToCreated(screen);

            return screen;
        }

        private IScreen TryFindScreenAtResources(Type type)
        {
            AbstractScreen screen = null;
            
            // Loads every AbstractScreen prefab under the folder; these are assets, so the match
            // is instantiated by the scene-name check below.
            var screenList = Resources.LoadAll<AbstractScreen>(_resourcesPath);

            for (int i = 0; i < screenList.Length; i++)
            {
                if(screenList[i].GetType() != type)
                    continue;
                
                if (string.IsNullOrEmpty(screenList[i].gameObject.scene.name))
                {
                    var obj = GameObject.Instantiate(screenList[i].gameObject);
                    screen = obj.GetComponent<AbstractScreen>();                        
                }
                else
                {
                    screen = screenList[i];
                }

                break;
            }

            if(screen != null)
                AddScreenToCreated(screen);
            
            return screen;
        }
        
        /// <summary>
        /// Dropping the cache makes the next lookup search again and call Init on whatever it
        /// finds.
        /// </summary>
        public void ResetCreated()
        {
            _createdScreenList.Clear();
        }
    }
}
