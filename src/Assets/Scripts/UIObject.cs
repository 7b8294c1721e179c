/*
 * Static factory for UI objects, built either by instantiating a prefab from Resources or by
 * creating a GameObject with a RectTransform and adding a component. Both UIElement paths zero the
 * rect's size delta and anchored position, then call the element's own Initialize.
 */
using UnityEngine;

namespace BravaNex.UIKit
{
    public class UIObject
    {
        public static T CreatePrefabbedUIElement<T>(string objectName = null, string prefabPath = null) where T : UIElement
        {
            // With no path given, the type name is used, so the prefab must be named after the
            // class and sit at the top of a Resources folder.
            var newPrefab = Resources.Load<T>(prefabPath ?? typeof(T).Name);
            var newUIElement = Object.Instantiate(newPrefab);
            newUIElement.gameObject.name = objectName ?? typeof(T).Name;
            Initialize(newUIElement);
            return newUIElement;
        }

        public static T CreateUIElementWithComponent<T>(string name = null) where T : Behaviour
        {
            // The requested component is added to the same object as an initialized UIElement, and
            // only that component is returned.
            var uiElement = CreateUIElement<UIElement>(name ?? typeof(T).Name);
            return uiElement.gameObject.AddComponent<T>();
        }

        public static T CreateUIElement<T>(string name = null) where T : UIElement
        {
            var uiElement = CreateWithComponent<T>(name ?? typeof(T).Name);
            Initialize(uiElement);
            return uiElement;
        }

        static T CreateWithComponent<T>(string objectName) where T : Behaviour
        {
            var gameObject = Create(objectName);
            return gameObject.AddComponent<T>();
        }

        static GameObject Create(string name)
        {
            // The RectTransform is added at creation so Initialize can set its size and position.
            return new GameObject(name, typeof(RectTransform));
        }

        static void Initialize<T>(T component) where T : UIElement
        {
            component.rectTransform.sizeDelta = Vector2.zero;
            component.rectTransform.anchoredPosition = Vector2.zero;
            component.Initialize();
        }
    }
}
