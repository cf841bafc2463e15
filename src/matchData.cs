using UnityEngine;
using System;

/// <summary>
/// Clase que recibe y almacena data de los partidos jugados para luego ser cargada en la escena final.
/// </summary>

public class matchData : Singleton<matchData> {

	/// <summary>
	/// Variable bool que chequea si el partido viene del Menu Principal.
	/// </summary>
	public bool ComingFromMainMenu = true;

	/// <summary>
	/// Set by other scenes to tell where the flow came from; nothing in this file reads or resets
	/// these flags.
	/// </summary>
	public bool CommingFromFormationsWorldCup = false;

	public bool CommingFromGame = false;

	/// <summary>
	/// Lista de enums disponibles por opciones.
	/// </summary>
	public enum Language{
		en,
		es,
		pt,
		pl,
		fr,
		de,
		ja,
		zh_CHS,
		zh_CHT,
		ru
	}

	/// <summary>
	/// Menu colours are looked up by this enum's integer value, so reordering or adding entries
	/// shifts which colour each mode gets.
	/// </summary>
	public enum GameMode{
		quickMatch,
		intCup,
		wRanking,
		locker,
		Online,
        Captain
	}

	public enum Controller{
		type1,
		type2,
		type3,
		type4
	}

	public enum Difficulty{
		easy,
		medium,
		hard
	}

	public enum Duration{
		three,
		eight,
		sixteen,
		thirty
	}

	public enum Filter{
		arcade,
		vhs,
		off
	}

	public enum Weather{
		snow,
		rain,
		normal
	}

	/// <summary>
	/// Stored per controller slot; a slot left at its default reads as none.
	/// </summary>
	public enum controllerType{
		none,
		keyboard,
		xbox,
		psx,
		switcht,
		other
	}

	/// <summary>
	/// Default none means an unassigned slot; home and away pick the side a slot controls.
	/// </summary>
	public enum playerTeam {
		none,
		home,
		away
	}

	public enum LightType{
		midday,
		evening,
		night
	}

	/// <summary>
	/// Clase que almacena data del Pais que se está usando actualmente dentro del juego.
	/// </summary>
	[Serializable]
	public class Team{
		public ScriptableCountry country;
		public int camiseta;
		public int camisetaArquero;
		public int formation;
	}

	/// <summary>
	/// Variable que representa a la clase anteriormente mencionada, referente al equipo local.
	/// </summary>
	[SerializeField]
	public Team homeTeam = new Team();
	/// <summary>
	/// Variable que representa a la clase anteriormente mencionada, referente al equipo visitante.
	/// </summary>
	[SerializeField]
	public Team awayTeam = new Team();

	/// <summary>
	/// Array con la data de los jugadores del Team slot 1 & 2.
	/// </summary>
	public playerTeam[] playersTeam = new playerTeam[4];

	/// <summary>
	/// Array con la data del tipo de controlador para cada uno de los 4 slots del control.
	/// </summary>
	public controllerType[] controllerTypes = new controllerType[4];

	/// <summary>
	/// Defaults to quickMatch, the first enum value, until a menu sets it.
	/// </summary>
	public GameMode gameMode;
	public Controller controller;
	public Duration duration;
	public Filter VHSFilter;
	public Difficulty difficulty;
	public Language language;

	public bool powerups = true;
	public bool music = true;
	public bool sfx = true;

	public int Ball;
	public int Snickers;
	public int Cheer;
	public int Accessory;

	public LightType light;
	public Weather weather;

	/// <summary>
	/// Protected so that the only instance comes from the Singleton base.
	/// </summary>
	protected matchData () {}
}
