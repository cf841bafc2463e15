// The scenes and prefabs that Unity's editor would hold, built in code with the project's
// components and the children, names and tags that the code looks up. Art is left blank.
// Each scene has its own file in host/Scenes/; this file registers them and holds the shared
// helpers that the builders use.
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;

namespace GameHost
{
	public static partial class Scenes
	{
		/// <summary>
		/// Registers every scene (build index in this order: "Main Menu" is 0) and every prefab.
		/// </summary>
		public static void RegisterAll()
		{
			SceneManager.RegisterScene("Main Menu", BuildMainMenu);
			SceneManager.RegisterScene("Empty Scene", BuildEmptyScene);
			SceneManager.RegisterScene("playerSelect", BuildPlayerSelect);
			SceneManager.RegisterScene("playerSelectOneTeam", BuildPlayerSelectOneTeam);
			SceneManager.RegisterScene("Formaciones", BuildFormaciones);
			SceneManager.RegisterScene("WorldCup Menu", BuildWorldCupMenu);
			SceneManager.RegisterScene("Soccer Ingame", BuildSoccerIngame);
			SceneManager.RegisterScene("Soccer Tutorial", BuildSoccerTutorial);
			SceneManager.RegisterScene("Soccer Ingame Online", BuildSoccerIngameOnline);
			RegisterMenuPrefabs();
			RegisterMatchPrefabs();
		}

		// Each is written in its own file under host/Scenes/; one not written yet leaves its scene empty.
		static partial void MainMenu();
		static partial void EmptyScene();
		static partial void PlayerSelect();
		static partial void PlayerSelectOneTeam();
		static partial void Formaciones();
		static partial void WorldCupMenu();
		static partial void SoccerIngame();
		static partial void SoccerTutorial();
		static partial void SoccerIngameOnline();
		static partial void MenuPrefabs();
		static partial void MatchPrefabs();

		static void BuildMainMenu() { MainMenu(); }
		static void BuildEmptyScene() { EmptyScene(); }
		static void BuildPlayerSelect() { PlayerSelect(); }
		static void BuildPlayerSelectOneTeam() { PlayerSelectOneTeam(); }
		static void BuildFormaciones() { Formaciones(); }
		static void BuildWorldCupMenu() { WorldCupMenu(); }
		static void BuildSoccerIngame() { SoccerIngame(); }
		static void BuildSoccerTutorial() { SoccerTutorial(); }
		static void BuildSoccerIngameOnline() { SoccerIngameOnline(); }
		static void RegisterMenuPrefabs() { MenuPrefabs(); }
		static void RegisterMatchPrefabs() { MatchPrefabs(); }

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
			if (parent != null)
			{
				child.transform.SetParent(parent.transform, false);
			}
			return child;
		}

		/// <summary>
		/// count blank children of parent named name0, name1, ..., each with a T (or the GameObjects
		/// themselves when T is GameObject), for the arrays that the code indexes.
		/// </summary>
		public static T[] Blanks<T>(GameObject parent, string name, int count) where T : class
		{
			T[] items = new T[count];
			for (int i = 0; i < count; i++)
			{
				GameObject child = Child(parent, name + i);
				items[i] = typeof(T) == typeof(GameObject) ? child as T : (typeof(T) == typeof(Transform) ? child.transform as T : Fill(child.AddComponent(typeof(T))) as T);
			}
			return items;
		}

		/// <summary>
		/// Sets the inspector references that a scene would hold and that are still empty: each
		/// GameObject or component field gets a blank child object of that name (itself filled, to
		/// depth levels), each art field a blank asset. Arrays are left to the builder.
		/// </summary>
		public static T Fill<T>(T component, int depth = 2) where T : Component
		{
			for (Type type = component.GetType(); type != null && type != typeof(MonoBehaviour) && type != typeof(Behaviour) && type != typeof(Component); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if ((!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null) || field.IsInitOnly || field.GetCustomAttribute<NonSerializedAttribute>() != null)
					{
						continue;
					}
					if (field.GetValue(component) as UnityEngine.Object != null)
					{
						continue;
					}
					object value = Blank(component.gameObject, field.FieldType, field.Name, depth);
					if (value != null)
					{
						field.SetValue(component, value);
					}
				}
			}
			return component;
		}

		static object Blank(GameObject owner, Type type, string name, int depth)
		{
			if (type == typeof(GameObject))
			{
				return Child(owner, name);
			}
			if (type == typeof(Transform))
			{
				return Child(owner, name).transform;
			}
			if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract)
			{
				Component added = Child(owner, name).AddComponent(type);
				if (depth > 0 && type.Assembly == typeof(matchData).Assembly)
				{
					Fill(added, depth - 1);
				}
				return added;
			}
			if (type == typeof(Texture) || type == typeof(Texture2D))
			{
				return new Texture2D { name = name };
			}
			if (type == typeof(Sprite))
			{
				return new Sprite { name = name };
			}
			if (type == typeof(Material))
			{
				return new Material((Shader) null) { name = name };
			}
			if (type == typeof(AudioClip))
			{
				return AudioClip.Create(name, 44100, 1, 44100, false);
			}
			if (type == typeof(VideoClip))
			{
				return new VideoClip { name = name };
			}
			return null;
		}
	}
}
