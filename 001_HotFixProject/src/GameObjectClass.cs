/*
 * Looks up named child UI components under a parent GameObject and gathers them into a dictionary
 * keyed by name. GetAllComponents walks a name-to-kind map and asks GetComponentByClass for each
 * entry, which uses the IsClass value to choose the component type to fetch.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HotFix_Project
{
    public class GameObjectClass : Singleton<GameObjectClass>
    {
        /// <summary>
        /// Maps the requested kind to a typed GetChildComponent call. The Sprite kind returns the
        /// sprite of the child Image, and the GameObject kind returns the GameObject that owns the
        /// child Transform, instead of a component. Any kind without a case yields null.
        /// </summary>
        UnityEngine.Object GetComponentByClass(GameObject parent, string componentName, IsClass isClass) 
        {
            switch (isClass)
            {
                case IsClass.Text:
                    return parent.GetChildComponent<Text>(componentName);
                case IsClass.Button:
                    return parent.GetChildComponent<Button>(componentName);
                case IsClass.Toggle:
                    return parent.GetChildComponent<Toggle>(componentName);
                case IsClass.Slider:
                    return parent.GetChildComponent<Slider>(componentName);
                case IsClass.Image:
                    return parent.GetChildComponent<Image>(componentName);
                case IsClass.InputField:
                    return parent.GetChildComponent<InputField>(componentName);
                case IsClass.ScrollRect:
                    return parent.GetChildComponent<ScrollRect>(componentName);
                case IsClass.ToggleGroup:
                    return parent.GetChildComponent<ToggleGroup>(componentName);
                case IsClass.Sprite:
                    return parent.GetChildComponent<Image>(componentName).sprite;
                case IsClass.GameObject:
                   return parent.GetChildComponent<Transform>(componentName).gameObject;
                case IsClass.Dropdown:
                    return parent.GetChildComponent<Dropdown>(componentName);
                case IsClass.TextMeshProUGUI:
                    return parent.GetChildComponent<TMPro.TextMeshProUGUI>(componentName);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Keys of the input map are unique, so Add never meets a duplicate key. An empty map gives
        /// an empty dictionary, and an unhandled kind stores null under its name.
        /// </summary>
        public Dictionary<string, UnityEngine.Object> GetAllComponents(GameObject Parent,Dictionary<string,IsClass> ComponentsName) 
        {
            Dictionary<string, UnityEngine.Object> Components = new Dictionary<string, UnityEngine.Object>();

            foreach (var name in ComponentsName.Keys) 
            {
                Components.Add(name, GetComponentByClass(Parent, name,ComponentsName[name]));
            }
            return Components;
        }
    }
}
