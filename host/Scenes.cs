// The scenes and prefabs that Unity's editor would hold, built in code with the project's
// components and the children, names and tags that the code looks up. Art is left blank.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameHost
{
	public static class Scenes
	{
		public static void RegisterAll()
		{
			SceneManager.RegisterScene("Main Menu", BuildMainMenu);
		}

		static void BuildMainMenu()
		{
			Camera();

			GameObject menu = new GameObject("Menu");
			GameObject path = Child(menu, "Path");
			DG.Tweening.DOTweenPath tweenPath = path.AddComponent<DG.Tweening.DOTweenPath>();
			tweenPath.autoPlay = false;
			tweenPath.wps = new List<Vector3> { Vector3.zero, new Vector3(20, 0, 0), new Vector3(40, 0, 0) };
			menu.AddComponent<MainMenuManager>();

			Fill(new GameObject("User Stats").AddComponent<userStats>());
		}

		public static GameObject Camera()
		{
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			return camera;
		}

		public static GameObject Child(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}

		/// <summary>
		/// Sets the inspector references that a scene would hold and the code leaves unset: each
		/// empty GameObject or component field gets a blank child object of that name.
		/// </summary>
		public static T Fill<T>(T component) where T : Component
		{
			for (Type type = component.GetType(); type != typeof(MonoBehaviour) && type != null; type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null)
					{
						continue;
					}

					UnityEngine.Object current = field.GetValue(component) as UnityEngine.Object;
					if (current != null)
					{
						continue;
					}

					if (field.FieldType == typeof(GameObject))
					{
						field.SetValue(component, Child(component.gameObject, field.Name));
					}
					else if (typeof(Component).IsAssignableFrom(field.FieldType) && !field.FieldType.IsAbstract)
					{
						field.SetValue(component, Child(component.gameObject, field.Name).AddComponent(field.FieldType));
					}
				}
			}

			return component;
		}
	}
}
