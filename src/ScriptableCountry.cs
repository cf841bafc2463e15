using System;
using UnityEngine;

/// <summary>
/// A country: names, continent, flags, kits, announcer clips, coach and squad. Loaded with
/// Resources.LoadAll("Countries") and indexed by ID (countriesMenuManager).
/// </summary>
public class ScriptableCountry : ScriptableObject
{
	/// <summary>
	/// Un jugador de la plantilla: nombre, dorsal y los índices de su aspecto (skinner).
	/// </summary>
	[Serializable]
	public class Jugador
	{
		public string name;
		public int numeroCamiseta;
		public int piel;
		public int nariz;
		public int pelo;
		public int pelo2;
		public int pelo3;
		public int pelo4;
		public int colorPelo;
		public int cara;
	}

	public int ID;
	public string shortName;
	public string longName;
	public countriesUtilities.continent continent;

	public Texture bandera;
	public Texture banderaStadium;
	public Texture banderaStadiumCortas;
	public Texture banderaStadiumLargas;

	public AudioClip[] audios;

	public Texture camiseta;
	public Texture camisetaSuplente;
	public Texture camisetaUpgrade;
	public Texture camisetaUpgrade2;
	public Texture camisetaArquero;
	public Texture camisetaArquero2;
	public Color colorNumCamiseta;
	public Color colorNumCamisetaSuplente;

	public ScriptableDT DT;

	public Jugador[] jugador;
}
