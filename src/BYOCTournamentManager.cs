/*
 * Runs the timed tournaments that are tied to individual machines. After the machines-created
 * notification it loads saved state and definitions (a cached server list, or built-in ones for
 * the current game) and asks the server for fresh definitions. A one-second tick then advances one
 * tournament's simulation, retires at most one expired tournament and creates at most one missing
 * tournament from the definitions. Active tournaments are held both in a list, used for ticking
 * and saving, and in a dictionary keyed by machine name, used during play, so the two must always
 * be changed together. Tournaments that ended with a payout wait in the finished list until
 * clearFinishedTourney removes them, and all of this state is saved to PlayerPrefs as JSON at most
 * once every five seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using MiniJSON;
using UnityEngine;
using pririto.plugins;

public class BYOCTournamentManager : MonoSingleton<BYOCTournamentManager>
{
	public const string TournamentExpired = "TournamentExpired";

	/// <summary>
	/// Set at the end of init and cleared by resetData; until it is set, Update only counts down
	/// and storeData writes nothing.
	/// </summary>
	bool initialized;

	[HideInInspector]
	public bool UpdateTournamentsRapidly = false; // set to true if trying to simulate a tourney
	/// <summary>
	/// Counts completed ticks and is used modulo the active count to pick which tournament
	/// PerformTournamentCalculations advances; it is reset to 0 after a rapid run.
	/// </summary>
	private int TimesUpdated = 0;

	/// <summary>
	/// PlayerPrefs key for the JSON pair of active and finished tournament lists that storeData
	/// writes and init reads.
	/// </summary>
	private string prefkey = "BYOCTournamentData";
	/// <summary>
	/// PlayerPrefs key for tourneyBoost; it is written with every save but read back only when
	/// saved tournament data also exists.
	/// </summary>
	private string tourneyboostkey = "BYOCTournamentBoost";
	/// <summary>
	/// PlayerPrefs key for the last server definition list; while it exists, loadTourneyDefs uses
	/// it in place of the built-in definitions.
	/// </summary>
	private string cachekey = "BYOCCachedDefs";
	/// <summary>
	/// Grows by one each time an expired tournament is dropped without a payout and returns to 0
	/// when one ends with a payout; for example, three unpaid endings in a row give 3, and the next
	/// paid ending resets it to 0.
	/// </summary>
	public static int tourneyBoost = 0;	
	/// <summary>
	/// Seconds left until the next tick; Update sets it back to a full second after each tick.
	/// </summary>
	private float timeToUpdate = 1.0f;
	/// <summary>
	/// Start of the five-second save throttle in storeData; since it starts at construction time,
	/// no save happens during the first five seconds.
	/// </summary>
	public DateTime lastSaved = DateTime.Now;
	List<BYOCTournamentDef> tourneyDefs = new List<BYOCTournamentDef>();
	/// <summary>
	/// Maps each machine name to one active tournament; when two tournaments list the same machine,
	/// the one added first keeps the key, because adds skip keys that already exist.
	/// </summary>
	Dictionary<string, BYOCTournament> activeTourneys = new Dictionary<string, BYOCTournament>();
	/// <summary>
	/// Order matters here: index 0 is the one checked for clock tampering, and the round-robin
	/// index in PerformTournamentCalculations is taken against this list.
	/// </summary>
	List<BYOCTournament> activeTourneysList = new List<BYOCTournament>();
	/// <summary>
	/// Ended tournaments with a payout, kept and saved until clearFinishedTourney takes them out.
	/// </summary>
	List<BYOCTournament> finishedTourneys = new List<BYOCTournament>();

	private void Awake()
	{
		// Nothing is loaded or ticked until this notification arrives and OnMachinesCreated calls
		// init.
		NotificationCenter.DefaultCenter.AddObserver(this, "OnMachinesCreated");
	}

	private void OnMachinesCreated()
	{
		init();
	}	

	void Update()
	{
		// The countdown keeps running before init, so it can already be negative when
		// initialization finishes, and the first tick then happens at once.
		timeToUpdate -= Time.deltaTime; // decrement time bank of seconds.
		if (!initialized)
			return;

		if (timeToUpdate > 0) // not time yet
			return;

		// Only the first active tournament is asked to detect clock tampering; when it reports it,
		// every active tournament is dropped without being moved to the finished list, and the
		// creation step below rebuilds them from the definitions, one per tick.
		if ((activeTourneysList.Count > 0) && (activeTourneysList[0].detectTimeCheat()))
		{
			//clock cheating
			activeTourneys.Clear();
			activeTourneysList.Clear();
		}

		if (UpdateTournamentsRapidly) // debug.  set to true in editor while on a tourney machine.
		{
			// Advances every active tournament by 60000 in a single call, compared with 60 for one
			// tournament per normal tick; the flag is cleared afterwards, so each time it is set
			// it runs once.
			PerformTournamentCalculationsRapid();
			UpdateTournamentsRapidly = false;
			TimesUpdated = 0;
		}
		else
			PerformTournamentCalculations();

		// cull out finished tournaments, but don't delete them.
		BYOCTournament killme = null;
		// The loop stops at the first tournament chosen for removal, so several tournaments that
		// expire together are retired one per tick.
		foreach (BYOCTournament tourney in activeTourneysList)
		{
			if (tourney.timeEnd.CompareTo(System.DateTime.Now) < 0)
			{
				if (tourney.getPlayerPayout() <= 0 || 
				    tourney.timeEnd.CompareTo(tourney.lastTimestamp) <= 1) //removing tournamets that had time jump
				{
					killme = tourney;
					break;
				}
			}
		}

		//remove
		if (killme != null)
		{
			// Both collections are cleaned up so that a retired tournament can no longer be found
			// by machine name or be ticked.
			foreach (string machine in killme.machineList)
				activeTourneys.Remove(machine);
			activeTourneysList.Remove(killme);

			// A paid-out tournament is kept so its result can be shown and cleared later, while an
			// unpaid one is simply dropped and raises tourneyBoost.
			if (killme.getPlayerPayout() > 0)
			{
				finishedTourneys.Add(killme);
				tourneyBoost = 0;
			}
			else
			tourneyBoost++;
		}

		// create a new tournament
		if (activeTourneysList.Count < tourneyDefs.Count)
		{
			// Definitions are matched to active tournaments by name, and the break below creates
			// at most one tournament per tick, taken in definition order; for example, with three
			// definitions and one active tournament, one is created now and the other on the next
			// tick.
			foreach (BYOCTournamentDef def in tourneyDefs)
			{
				bool found = false;
				foreach (BYOCTournament tourney in activeTourneysList)
				{
					found |= def.name == tourney.name;
				}
				if (!found)
				{
					//create tourney
					BYOCTournament newt = def.createTourney();
					activeTourneysList.Add(newt);
					foreach (string machine in newt.machineList)
						if (activeTourneys.ContainsKey(machine) == false)
							activeTourneys.Add(machine, newt);
					break;
				}
			}
		}
		// The countdown is set to a full second rather than increased by one, so time lost to a
		// slow frame is not carried over into the next tick.
		timeToUpdate = 1.0f;
		TimesUpdated++;
	}


	/// <summary>
	/// Runs when UpdateTournamentsRapidly is set: every active tournament gets a large time step
	/// and a bot pass in the same tick.
	/// </summary>
	private void PerformTournamentCalculationsRapid()
	{
		for (int index = 0; index < activeTourneysList.Count;index++)
		{
			activeTourneysList[index].performTime(60000);
			activeTourneysList[index].runBots();
		}
	}

	private void PerformTournamentCalculations()
	{
		if (activeTourneysList.Count < 1)
			return;
		// update only 1 tournament on a cycle to save cpu.
		int nexttourney = TimesUpdated % activeTourneysList.Count;
		activeTourneysList[nexttourney].performTime(60);		
		activeTourneysList[nexttourney].runBots();
	}


	private void init()
	{
		// Guard so that the notification handler and resetData can both call this without loading
		// twice.
		if (initialized)
			return;
		
		if (PlayerPrefs.HasKey(prefkey))
		{
			string data = PlayerPrefs.GetString(prefkey);
			// The saved layout is a two-element array: the active tournaments first, then the
			// finished ones, each as a dictionary produced by BYOCTournament.serialize.
			List<object> packdata = Json.Deserialize(data) as List<object>;
			List<object> tourneys = packdata[0] as List<object>;
			List<object> finished = packdata[1] as List<object>;

			foreach (Dictionary<string, object> currenttn in tourneys)
			{
				BYOCTournament newtourney = new BYOCTournament(currenttn);
				
				activeTourneysList.Add(newtourney);

				// Rebuilds the machine-name map with the same first-added-wins rule that Update
				// uses.
				foreach (string machine in newtourney.machineList)
					if (!activeTourneys.ContainsKey(machine))
						activeTourneys.Add(machine, newtourney);
			}

			foreach (Dictionary<string, object> currenttn in finished)
			{
				BYOCTournament newtourney = new BYOCTournament(currenttn);	

				finishedTourneys.Add(newtourney);
			}


			if (PlayerPrefs.HasKey(tourneyboostkey))
				tourneyBoost = PlayerPrefs.GetInt(tourneyboostkey);

		}
		// Local definitions load first, so Update can create tournaments before the server
		// answers; a valid server reply then replaces them.
		loadTourneyDefs();
		
		// The request is asynchronous and its reply arrives in requestResponse; initialization
		// does not wait for it.
		App.ApiRequester.DoGet("/api/byoc_tournaments", new Action<string, Dictionary<string, object>>(requestResponse), false, false);		
		initialized = true;
	}

	public void requestResponse(string method, Dictionary<string, object> data)
	{
		// A missing, failed or incomplete reply returns before anything is changed, so the current
		// definitions and the cache stay as they were.
		if (data == null
            || !data.ContainsKey("success")
            || !((bool)data["success"])
            || !data.ContainsKey("tournaments"))
        {
			return;
        }

		// Definitions are cleared only after the reply has been checked, and then rebuilt entirely
		// from the server list.
		tourneyDefs.Clear();
		var tournaments = data["tournaments"] as IList;
		// The raw list is cached so that loadTourneyDefs uses it on the next start instead of the
		// built-in definitions.
		PlayerPrefs.SetString(cachekey, Json.Serialize(tournaments));
		
		// Each entry is itself a list handed to loadDefObject, the same way loadTourneyDefs reads
		// the cached copy.
		foreach (IList tdef in tournaments)
		{
			BYOCTournamentDef newdef = new BYOCTournamentDef();
			newdef.loadDefObject(tdef);
			tourneyDefs.Add(newdef);
			
			//update any tournaments that match this defs name.
			foreach(BYOCTournament active in activeTourneysList)
			{
				newdef.updateTourney(active);
			}
		}
	}

	/// <summary>
	/// Deletes only the saved tournament state; the cached definitions and the saved tourneyBoost
	/// remain, as does the static tourneyBoost value in memory. init then reloads the definitions
	/// and requests them again.
	/// </summary>
	public void resetData()
	{
		PlayerPrefs.DeleteKey(prefkey);
		activeTourneys.Clear();
		activeTourneysList.Clear();
		finishedTourneys.Clear();
		initialized = false;
		init();
	}

	/// <summary>
	/// Called after every round from playRound; it writes nothing before init, with no active
	/// tournaments, or within five seconds of the last save. For example, after a save at time t,
	/// rounds two seconds apart save again at the first round at or after t+5.
	/// </summary>
	public void storeData()
	{
		if (!initialized)
			return;
		
		// With no active tournaments nothing is written, so the stored data keeps whatever the
		// previous save held.
		if (activeTourneysList.Count < 1)
			return;
		
		if (DateTime.Now.Subtract(lastSaved).TotalSeconds < 5)
			return;
		
		// Builds the same two-element layout that init reads back: the active list first, then the
		// finished list.
		List<object> outerList = new List<object> ();
		List<object> tourneys = new List<object>();
		List<object> finished = new List<object>();
		outerList.Add(tourneys);
		outerList.Add(finished);
		
		foreach (BYOCTournament ntourney in activeTourneysList) 
		{
			Dictionary<string, object> tourney = ntourney.serialize();			
			tourneys.Add(tourney);
		}

		foreach (BYOCTournament ntourney in finishedTourneys) 
		{
			Dictionary<string, object> tourney = ntourney.serialize();			
			finished.Add(tourney);
		}


		string encoded = Json.Serialize(outerList);
		PlayerPrefs.SetString(prefkey, encoded);
		// tourneyBoost is saved together with the tournament data, so both are written on the same
		// throttled schedule.
		PlayerPrefs.SetInt(tourneyboostkey, tourneyBoost);
		lastSaved = DateTime.Now;  //reset.

	}
	
	/// <summary>
	/// A cached server list takes priority and returns early; otherwise the current game picks a
	/// set of three built-in definitions, and a game with no matching block leaves the list empty,
	/// so Update creates no tournaments.
	/// </summary>
	public void loadTourneyDefs()
	{
		if (tourneyDefs.Count > 0)
			tourneyDefs.Clear();

		if (PlayerPrefs.HasKey(cachekey))
		{
			var tournaments = Json.Deserialize(PlayerPrefs.GetString(cachekey)) as IList;

			foreach (IList tdef in tournaments)
			{
				BYOCTournamentDef newdef = new BYOCTournamentDef();
				newdef.loadDefObject(tdef);
				tourneyDefs.Add(newdef);
			}						
			return;
		}

		// Within each block, the order in which definitions are added decides the order Update
		// creates tournaments in, since it stops at the first definition with no active
		// tournament.
		if (SlotsApp.getGame() == GlobalGameNames.GameNames.KINGOFATHENS)
		{
			var tourneyDef3 = new BYOCTournamentDef();			
			// Each definition string is handed unchanged to loadJSON; values are read by their
			// position in the array.
			tourneyDef3.loadJSON("[\"Babylon Scroll Tournament\",1200,0,[\"NoahsArk\",\"TrialsOfJob\",\"BookOfEzikiel\",\"MarriageOfRuth\",\"JacobsLadder\",\"AbrahamAndIsaac\",\"LastSupper\"],500,15,30,5,1,25,1,2,3]");
			tourneyDefs.Add(tourneyDef3);
			var tourneyDef1 = new BYOCTournamentDef();			
			tourneyDef1.loadJSON("[\"Holy Sacrament Tournament\",2100,1,[\"AdamEve\",\"ChristmasStory\",\"MiracleOfJesus\",\"JohanAndTheWhale\",\"SongOfSongs\",\"Creation\",\"Daniel\",\"TenCommandments\"],1500,25,45,5,1,25,1,4,4]");
			tourneyDefs.Add(tourneyDef1);
			var tourneyDef2 = new BYOCTournamentDef();			
			tourneyDef2.loadJSON("[\"Blessed Prophecy Tournament\",3600,2,[\"BookOfExodus\",\"SamsonDelilah\",\"DavidGoliath\",\"JosephTheDreamer\",\"Resurrection\",\"EndOfDays\",\"TowerOfBabel\",\"CainAndAbel\"],3500,30,55,5,1,30,1,5,6]");
			tourneyDefs.Add(tourneyDef2);
		}

		if (SlotsApp.getGame() == GlobalGameNames.GameNames.KINGOFOZ)
		{
			var tourneyDef3 = new BYOCTournamentDef();			
			tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"AliceInWonderland\",\"JungleBook\",\"LittleRedRidingHood\",\"LittleMermaid\",\"Pinocchio\"],500,15,30,5,1,25,1,2,3]");
			tourneyDefs.Add(tourneyDef3);
			var tourneyDef1 = new BYOCTournamentDef();			
			tourneyDef1.loadJSON("[\"Three Wishes Tournament\",2100,1,[\"Cinderella\",\"PeterPan\",\"Nutcracker\",\"RobinHood\",\"Rapunzel\",\"ArabianNights\"],1500,25,45,5,1,25,1,4,4]");
			tourneyDefs.Add(tourneyDef1);
			var tourneyDef2 = new BYOCTournamentDef();
			tourneyDef2.loadJSON("[\"Golden Goose Tournament\",3600,2,[\"JackAndTheBeanstalk\",\"HanselAndGretel\",\"WizardOfOz\",\"SnowWhite\",\"Hunchback\",\"KingKong\",],3500,30,55,5,1,30,1,5,6]");
			tourneyDefs.Add(tourneyDef2);
		}
		
		if (SlotsApp.getGame() == GlobalGameNames.GameNames.KINGOFCOMPTON)
		{
			var tourneyDef3 = new BYOCTournamentDef();			
			tourneyDef3.loadJSON("[\"Guerrilla Warfare Tournament\",1200,0,[\"CarterV\",\"Atlanta\",\"Miami\",\"Tampa\"],500,15,30,5,1,25,1,2,3]");
			tourneyDefs.Add(tourneyDef3);
			var tourneyDef1 = new BYOCTournamentDef();			
			tourneyDef1.loadJSON("[\"500 Degreez Tournament\",2100,1,[\"NOLA\",\"Houston\",\"Dallas\"],1500,25,45,5,1,25,1,4,4]");
			tourneyDefs.Add(tourneyDef1);
			var tourneyDef2 = new BYOCTournamentDef();
			tourneyDef2.loadJSON("[\"Tha Carter Tournament\",3600,2,[\"LA\",\"Chicago\",\"Vegas\"],3500,30,55,5,1,30,1,5,6]");
			tourneyDefs.Add(tourneyDef2);
		}
		
		if (SlotsApp.getGame() == GlobalGameNames.GameNames.KINGOFVIKING)
		{
			var tourneyDef3 = new BYOCTournamentDef();			
			tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"KittyGlitz\",\"CleopatrasFortune\",\"UnicornLegends\",\"LadyOfRio\",\"MayanRevenge\",\"SultansStory\"],500,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],2500000]");
			tourneyDefs.Add(tourneyDef3);
			var tourneyDef1 = new BYOCTournamentDef();
			tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"WolfWild\",\"GemFortune\",\"HerosJourney\",\"FatherOfTheGods\",\"RockCity\"],1500,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],2500000]");
			tourneyDefs.Add(tourneyDef1);
			var tourneyDef2 = new BYOCTournamentDef();
			tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"FruitSlots\",\"MoneyExpress\",\"FreakinRich\",\"LuckyWheel\",\"DucksFortune\",\"WhiteWhalesWinnings\"],3500,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],2500000]");
			tourneyDefs.Add(tourneyDef2);
		}
		
		if (SlotsApp.getGame() == GlobalGameNames.GameNames.KINGOFTOMB)
		{
			var tourneyDef3 = new BYOCTournamentDef();			
			tourneyDef3.loadJSON("[\"Sacred Tombs Tournament\",600,0,[\"EyeOfRa\",\"SecretsOfTheCanopic\",\"WatersOfLife\",\"MummysCurse\"],500,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],4000000]");
			tourneyDefs.Add(tourneyDef3);
			var tourneyDef1 = new BYOCTournamentDef();
			tourneyDef1.loadJSON("[\"Throne of Kings Tournament\",900,1,[\"GiftsOfTheGods\",\"PharaohsRevenge\",\"OpenerOfTheWays\",\"RiddleOfTheSphinx\",\"EgyptianMajesty\"],1500,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],4000000]");
			tourneyDefs.Add(tourneyDef1);
			var tourneyDef2 = new BYOCTournamentDef();
			tourneyDef2.loadJSON("[\"Gods Contest Tournament\",1200,2,[\"LadiesOfHeaven\",\"MysteriesOfDuat\",\"WingsOfIsis\",\"BastetsGames\"],3500,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],4000000]");
			tourneyDefs.Add(tourneyDef2);
		}


		if (SlotsApp.getGame() == GlobalGameNames.GameNames.KINGOFAMER)
		{
			var tourneyDef3 = new BYOCTournamentDef();			
			tourneyDef3.loadJSON("[\"Blue Donkey Tournament\",1200,0,[\"BarackObama\",\"BillClinton\",\"JohnKennedy\",\"AbrahamLincoln\",\"FDR\",\"BenjaminFranklin\",\"ThomasJefferson\"],100,15,30,5,1,25,1,2,3,[10,25,30,15,10,10],7500]");
			tourneyDefs.Add(tourneyDef3);
			var tourneyDef1 = new BYOCTournamentDef();			
			tourneyDef1.loadJSON("[\"Red Elephant Tournament\",1500,2,[\"GeorgeBush\",\"RonaldReagan\",\"GeorgeWashington\",\"CivilWar\"],150,25,45,5,1,25,1,4,4,[10,25,30,15,10,10],7500]");
			tourneyDefs.Add(tourneyDef1);
			var tourneyDef2 = new BYOCTournamentDef();
			tourneyDef2.loadJSON("[\"True Patriots Tournament\",2100,1,[\"AmericaTheBeautiful\",\"Monumental\",\"IndependenceDay\",\"VeteransDay\",\"RevolutionaryWar\",\"MemorialDay\"],250,30,55,5,1,30,1,5,6,[10,25,30,15,10,10],7500]");
			tourneyDefs.Add(tourneyDef2);
		}

		if (SlotsApp.getGame() == GlobalGameNames.GameNames.KINGOFVEGAS)
		{
			var tourneyDef3 = new BYOCTournamentDef();			
			tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"Pirate\",\"RoaringTwenties\",\"Vampire\",\"CasanovasConquest\",\"RajasHarem\",\"ThreeKingdoms\",\"Elves\",\"Beethoven\"],100,15,30,5,1,25,1,2,3,[10,25,30,15,10,10],7500]");
			tourneyDefs.Add(tourneyDef3);
			var tourneyDef1 = new BYOCTournamentDef();			
			tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"BeautyAndTheBeast\",\"GrecianGoddesses\",\"PhantomOfTheOpera\",\"Valentine\",\"Tarzan\",\"RomeoAndJuliet\",\"OfficeAffairs\",\"SirenSong\"],150,25,45,5,1,25,1,4,4,[10,25,30,15,10,10],7500]");
			tourneyDefs.Add(tourneyDef1);
			var tourneyDef2 = new BYOCTournamentDef();
			tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"Cleopatra\",\"Renaissance\",\"Geisha\",\"LadyGodiva\",\"ArthurAndGuinevere\",\"PrairiePassion\",\"LordsLadies\",\"DiaMuertos\"],200,30,55,5,1,30,1,5,6,[10,25,30,15,10,10],7500]");
			tourneyDefs.Add(tourneyDef2);
		}

		if (SlotsApp.getGame() == GlobalGameNames.GameNames.KINGOFTHECROWN)
		{
			var tourneyDef3 = new BYOCTournamentDef();			
			tourneyDef3.loadJSON("[\"The Queen's Grand Tournament\",1200,0,[\"Macbeth\",\"RomeoAndJuliet\",\"Caesar\",\"HenryV\"],3500,50,80,5,1,25,1,4,5,[25,25,25,10,5,10],2500000]");
			tourneyDefs.Add(tourneyDef3);
			var tourneyDef1 = new BYOCTournamentDef();			
			tourneyDef1.loadJSON("[\"The Three Witches' Tournament\",900,2,[\"Maan\",\"Othello\",\"TwelfthNight\",\"RichardIII\"],1500,40,60,5,1,20,1,4,4,[25,25,25,10,5,10],2500000]");
			tourneyDefs.Add(tourneyDef1);
			var tourneyDef2 = new BYOCTournamentDef();
			tourneyDef2.loadJSON("[\"The Fairies' Jubilee Tournament\",300,1,[\"Hamlet\",\"Midsummer\",\"TamingOfTheShrew\",\"Tempest\"],500,25,35,5,1,10,1,3,3,[25,25,25,10,5,10],2500000]");
			tourneyDefs.Add(tourneyDef2);
		}

		if (SlotsApp.getGame() == GlobalGameNames.GameNames.KINGOFNASHV)
		{
			var tourneyDef3 = new BYOCTournamentDef();			
			tourneyDef3.loadJSON("[\"Nashville Grand Tournament\",2100,2,[\"AmarilloSky\",\"CrazyTown\",\"NightTrain\",\"TakeALittleRide\"],35000,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],25000000]");
			tourneyDefs.Add(tourneyDef3);
			var tourneyDef1 = new BYOCTournamentDef();			
			tourneyDef1.loadJSON("[\"Big Georgia Tournament\",1500,1,[\"DirtRoadAnthem\",\"TattoosOnThisTown\",\"MyKindaParty\",\"ShesCountry\"],15000,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],25000000]");
			tourneyDefs.Add(tourneyDef1);
			var tourneyDef2 = new BYOCTournamentDef();
			tourneyDef2.loadJSON("[\"Great Macon Tournament\",1200,0,[\"BurninItDown\",\"BigGreenTractor\",\"FlyOverStates\"],5000,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],25000000]");
			tourneyDefs.Add(tourneyDef2);
		}

		if (SlotsApp.getGame() == GlobalGameNames.GameNames.UMBEDWB)
		{
		    var tourneyDef3 = new BYOCTournamentDef();
		    // For this game, the umbrella game selects the definition set; a value with no case
		    // adds nothing.
		    switch (SlotsApp.GetUmbrellaGame())
		    {
                case UmbrellaGames.GameNames.GAME1:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"ZooTrip\",\"ArabianNights\",\"TwelfthNight\",\"RajasHarem\",\"OfficeAffairs\"],500,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],4800000]");
                    tourneyDefs.Add(tourneyDef3);					
				    var tourneyDef1 = new BYOCTournamentDef();			
				    tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"HotCash\",\"RevolutionaryWar\",\"RobinHood\",\"IndependenceDay\",\"DucksFortune\"],1500,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],4800000]");
                    tourneyDefs.Add(tourneyDef1);
				    var tourneyDef2 = new BYOCTournamentDef();
  				    tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"SirenSong\",\"WizardOfOz\",\"Monumental\",\"LadyOfRio\",\"WhiteWhalesWinnings\"],3500,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],4800000]");
				    tourneyDefs.Add(tourneyDef2);
					break;
				case UmbrellaGames.GameNames.GAME2:
                    // tourneyDef1 and tourneyDef2 are declared in an earlier section of the same
                    // switch block, which C# allows, and each is assigned a new definition here
                    // before it is used.
                    tourneyDef3.loadJSON("[\"Nebula Tournament\",600,0,[\"LuckyCats\",\"HollywoodGlamour\",\"LadyGodiva\",\"SirenSong\",\"RajasHarem\",\"ZooTrip\",\"LadyOfRio\",\"Midsummer\"],500,15,30,5,1,15,1,3,4,[25,25,25,10,5,10],4000000]");
                    tourneyDefs.Add(tourneyDef3);
				    tourneyDef1 = new BYOCTournamentDef();			
				    tourneyDef1.loadJSON("[\"Virgo Stellar Tournament\",900,1,[\"Elves\",\"CleopatrasFortune\",\"LittleRedRidingHood\",\"DiaMuertos\",\"ArabianNights\",\"WizardOfOz\",\"TwelfthNight\",\"SultansStory\"],1500,25,45,5,1,20,1,4,3,[25,25,25,10,5,10],4000000]");
                    tourneyDefs.Add(tourneyDef1);
				    tourneyDef2 = new BYOCTournamentDef();
  				    tourneyDef2.loadJSON("[\"Andromeda Tournament\",1200,2,[\"RockCity\",\"RomeoAndJuliet\",\"UnicornLegends\",\"HotCash\",\"RevolutionaryWar\",\"RobinHood\",\"Monuments\",\"HenryV\"],3500,30,55,5,1,25,2,4,4,[25,25,25,10,5,10],4000000]");
				    tourneyDefs.Add(tourneyDef2);
					break;
                case UmbrellaGames.GameNames.GAME3:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"LordOfMagic\",\"MonteCarlo\",\"LordsLadies\",\"ThreeKingdoms\",\"LittleRedRidingHood\",\"LadyGodiva\",\"Midsummer\",\"HollywoodGlamour\"],5000,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef3);
                    tourneyDef1 = new BYOCTournamentDef();
                    tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"KittyGlitz\",\"Pinocchio\",\"PrairiePassion\",\"DiaMuertos\",\"UnicornLegends\",\"RomeoAndJuliet\",\"Elves\",\"LuckyCats\"],15000,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef1);
                    tourneyDef2 = new BYOCTournamentDef();
                    tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"Cyrano\",\"Caesar\",\"HotCash\",\"CleopatrasFortune\",\"RockCity\",\"SultansStory\",\"HenryV\",\"FatherOfTheGods\"],35000,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef2);
                    break;
                case UmbrellaGames.GameNames.GAME4:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"PrizedPups\",\"Pinocchio\",\"KittyGlitz\",\"LordOfMagic\",\"FruitSlots\",\"OneHotPenny\",\"Rapunzel\",\"SwanLake\"],500,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],2500000]");
                    tourneyDefs.Add(tourneyDef3);
                    tourneyDef1 = new BYOCTournamentDef();
                    tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"HeavensCeiling\",\"AmericaTheBeautiful\",\"Cyrano\",\"LordsLadies\",\"DiamondsAreForever\",\"SultansStory\",\"TwelfthNight\",\"RichardIII\"],1500,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],2500000]");
                    tourneyDefs.Add(tourneyDef1);
                    tourneyDef2 = new BYOCTournamentDef();
                    tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"ReelInked\",\"CleopatrasFortune\",\"FatherOfTheGods\",\"DiaMuertos\",\"GemFortune\",\"HenryV\",\"HotCash\",\"HollywoodGlamour\"],3500,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],2500000]");
                    tourneyDefs.Add(tourneyDef2);
                    break;
                case UmbrellaGames.GameNames.GAME5:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"BlazingWest\",\"Caesar\",\"Elves\",\"BenjaminFranklin\",\"HeavensCeiling\",\"OfficeAffairs\",\"OneHotPenny\",\"RomeoAndJuliet\"],500,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],2500000]");
                    tourneyDefs.Add(tourneyDef3);
                    tourneyDef1 = new BYOCTournamentDef();
                    tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"Sushi7\",\"LadyOfRio\",\"LittleRedRidingHood\",\"UnicornLegends\",\"ZooTrip\",\"DiaMuertos\",\"LadyGodiva\",\"LordsLadies\"],1500,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],2500000]");
                    tourneyDefs.Add(tourneyDef1);
                    tourneyDef2 = new BYOCTournamentDef();
                    tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"AncientWonders\",\"Hamlet\",\"RockCity\",\"WhiteWhalesWinnings\",\"LuckyCats\",\"FruitSlots\",\"HotCash\",\"Rapunzel\"],3500,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],2500000]");
                    tourneyDefs.Add(tourneyDef2);
                    break;
                case UmbrellaGames.GameNames.GAME6:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"BellesAndSpells\",\"RajasHarem\",\"PrairiePassion\",\"Beethoven\",\"Hunchback\",\"KissOfARose\",\"LoveSick\",\"OfficeAffairs\"],500,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],2500000]");
                    tourneyDefs.Add(tourneyDef3);
                    tourneyDef1 = new BYOCTournamentDef();
                    tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"TheKingpin\",\"RobinHood\",\"BlazingWest\",\"RevolutionaryWar\",\"HenryV\",\"HeavensCeiling\",\"AncientWonders\",\"IndependenceDay\"],1500,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],2500000]");
                    tourneyDefs.Add(tourneyDef1);
                    tourneyDef2 = new BYOCTournamentDef();
                    tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"OdinsEpic\",\"ArabianNights\",\"Pinocchio\",\"DucksFortune\",\"LuckyWheel\",\"GemFortune\",\"SwanLake\",\"Midsummer\"],3500,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],2500000]");
                    tourneyDefs.Add(tourneyDef2);
                    break;
                case UmbrellaGames.GameNames.GAME8:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"SherlocksQuest\",\"OwlsNest\",\"SwanLake\",\"DiamondsAreForever\",\"Elves\",\"PrairiePassion\",\"RobinHood\",\"PrizedPups\"],5000,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef3);
                    tourneyDef1 = new BYOCTournamentDef();
                    tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"RomaniRoads\",\"BellesAndSpells\",\"SultansStory\",\"BenjaminFranklin\",\"Hunchback\",\"TheKingpin\",\"BlazingWest\",\"AncientWonders\"],15000,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef1);
                    tourneyDef2 = new BYOCTournamentDef();
                    tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"ReelInked\",\"Caesar\",\"OdinsEpic\",\"HotCash\",\"Hamlet\",\"Cyrano\",\"Tempest\",\"CleopatrasFortune\"],35000,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef2); 
                    break;
                case UmbrellaGames.GameNames.GAME7:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"PandaPlay\",\"FastAndWild\",\"OwlsNest\",\"PrizedPups\",\"RomeoAndJuliet\",\"PrairiePassion\",\"Maan\",\"HollywoodGlamour\"],5000,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef3);
                    tourneyDef1 = new BYOCTournamentDef();
                    tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"BlueBadges\",\"TheKingpin\",\"RomaniRoads\",\"RockCity\",\"BellesAndSpells\",\"MonteCarlo\",\"MayanRevenge\",\"OfficeAffairs\"],15000,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef1);
                    tourneyDef2 = new BYOCTournamentDef();
                    tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"RichardIII\",\"SherlocksQuest\",\"BlazingWest\",\"ReelInked\",\"IndependenceDay\",\"OdinsEpic\",\"TwelfthNight\",\"Sushi7\"],35000,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef2);
                    break;
                case UmbrellaGames.GameNames.GAME9:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"PlunderDownUnder\",\"MagicShow\",\"BlueBadges\",\"FastAndWild\",\"PrizedPups\",\"ReelInked\",\"OwlsNest\",\"SeasonsRiches\"],5000,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef3);
                    tourneyDef1 = new BYOCTournamentDef();
                    tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"TheKrakenUnleashed\",\"SuperForce\",\"SlotsOfFish\",\"SherlocksQuest\",\"HeavensCeiling\",\"Sushi7\",\"CityOfGold\",\"BlazingWest\"],15000,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef1);
                    tourneyDef2 = new BYOCTournamentDef();
                    tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"TheKingpin\",\"OdinsEpic\",\"ValkyriesFlight\",\"RomaniRoads\",\"WingsOfThePhoenix\",\"ClassicClassroom\",\"AtlantisLegends\",\"BellesAndSpells\"],35000,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef2);
                    break;
                case UmbrellaGames.GameNames.GAME11:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"GoldGrabber\",\"WhiteWhalesWinnings\",\"MayanRevenge\",\"Othello\",\"KittyGlitz\",\"LadyOfRio\",\"Pinocchio\",\"LoveSick\"],50000,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],250000000]");
                    tourneyDefs.Add(tourneyDef3);
                    tourneyDef1 = new BYOCTournamentDef();
                    tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"SlotCars\",\"MonteCarlo\",\"SlotsOfFish\",\"ClassicClassroom\",\"LuckyWheel\",\"SultansStory\",\"DucksFortune\",\"FruitSlots\"],150000,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],250000000]");
                    tourneyDefs.Add(tourneyDef1);
                    tourneyDef2 = new BYOCTournamentDef();
                    tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"RoundTable\",\"MonetsGarden\",\"TheKingpin\",\"TheKrakenUnleashed\",\"Monumental\",\"MoneyExpress\",\"MaraudersLoot\",\"WizardOfOz\"],350000,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],250000000]");
                    tourneyDefs.Add(tourneyDef2);
                    break;
                case UmbrellaGames.GameNames.GAME12:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"Lucky777\",\"GiftsOfTheGods\",\"Sushi7\",\"Beethoven\",\"KittyGlitz\",\"GemFortune\",\"WatersOfLife\",\"SlotsOfFish\"],5000,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef3);
                    tourneyDef1 = new BYOCTournamentDef();
                    tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"DemolitionSpins\",\"AtlantisLegends\",\"MedusasTreasure\",\"TwelfthNight\",\"SherlocksQuest\",\"MarcoPolo\",\"OneHotPenny\",\"BoyWizardsWinnings\"],15000,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef1);
                    tourneyDef2 = new BYOCTournamentDef();
                    tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"SuperForce\",\"HerosJourney\",\"KingKong\",\"Cyrano\",\"RichardIII\",\"DoubleDiamonds\",\"Midsummer\",\"Elves\"],35000,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef2);
                    break;
                case UmbrellaGames.GameNames.GAME13:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"TreasureSpins\",\"SirenSong\",\"DiaMuertos\",\"JungleBook\",\"SwanLake\",\"Tarzan\",\"LadiesOfHeaven\",\"Cleopatra\"],5000,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef3);
                    tourneyDef1 = new BYOCTournamentDef();
                    tourneyDef1.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"VaultRobber\",\"EyeOfRa\",\"PrizedPups\",\"ExtremeEmeralds\",\"Ultrabucks\",\"OfficeAffairs\",\"OneHotPenny\",\"HollywoodGlamour\"],15000,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef1);
                    tourneyDef2 = new BYOCTournamentDef();
                    tourneyDef2.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"SteamshipSagas\",\"ThreeKingdoms\",\"RockCity\",\"AmericaTheBeautiful\",\"Hunchback\",\"WolfWilds\",\"Tempest\",\"FatherOfTheGods\"],35000,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef2);
                    break;
                case UmbrellaGames.GameNames.GAME10:
                    tourneyDef3.loadJSON("[\"Fire Queen Tournament\",1200,0,[\"ClassicSlots\",\"GoldGrabber\",\"Sushi7\"],5000,15,30,5,1,25,1,2,3,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef3);
                    var tourneyDef4 = new BYOCTournamentDef();
                    tourneyDef4.loadJSON("[\"Jupiter Five Tournament\",1500,1,[\"DiamondDeluxe\",\"LuckyLincolns\",\"PandaPlay\",\"FruitSlots\"],15000,25,45,5,1,25,1,4,4,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef4);
                    var tourneyDef5 = new BYOCTournamentDef();
                    tourneyDef5.loadJSON("[\"Red Admiral Tournament\",2100,2,[\"HotCash\",\"RoseRiches\",\"ExtremeEmeralds\",\"ReelRubies\"],35000,30,55,5,1,30,1,5,6,[25,25,25,10,5,10],25000000]");
                    tourneyDefs.Add(tourneyDef5);
                    break;

            }
		}
	}

	/** access to current tournaments **/
	public BYOCTournament getTournamentForMachine(string machineName)
	{
		// A null key would make the dictionary lookup throw, so null is answered with null.
		if (machineName == null)
			return null;

		if (activeTourneys.ContainsKey(machineName))
			return activeTourneys[machineName];
		else
			return null;

	}

	public List<BYOCTournament> getTournamentList()
	{
		// Returns the live list, not a copy, so callers see tournaments being added and removed
		// and must not change it.
		return activeTourneysList;
	}

	public void playRound(decimal spent, decimal won)
	{
		// The current level name is used as the machine key, so rounds played on a machine with no
		// active tournament are ignored.
		if (!activeTourneys.ContainsKey(LevelManager.currentLevelName))
			return;

		BYOCTournament tourney = activeTourneys[LevelManager.currentLevelName];
		// The win amount is added to the player's score and the amount spent is passed to
		// incPrize; storeData is then asked to save, subject to its five-second throttle.
		tourney.playerScore += won;
		tourney.incPrize(spent);
		storeData();
	}

	public List<BYOCTournament> getFinishedTourneys()
	{
		return finishedTourneys;
	}

	public void clearFinishedTourney(BYOCTournament t)
	{
		// The player's place is reported to ChallengeTracker before removal, and a positive payout
		// also counts as a tournament win.
		MonoSingletonSelfGenerating<ChallengeTracker>.Instance.PlacedInTournament(t.getPlayerPlace());

		if (t.getPlayerPayout() > 0)
			App.Player.Properties.TournamentWins += 1;

		finishedTourneys.Remove(t);
	}

	public void debugSpeedUpTourneys()
	{
		//speed up tournament expirations.
		int scale = 30;
		foreach (BYOCTournament tourney in activeTourneysList)
		{
			// Staggers the end times so expirations can be seen one after another: the first
			// tournament ends in 30 seconds, the second in 60, the third in 90, and so on.
			tourney.timeEnd = DateTime.Now.AddSeconds(scale);
			scale += 30;
		}
	}

	public void OnApplicationPause(bool pauseStatus)
	{
		// Only the pause event schedules a reminder; resuming does nothing here.
		if (pauseStatus)
		{
			ScheduleReminderNotification();
		}
	}

	void ScheduleReminderNotification()
	{
		// No reminder is scheduled while InAppPurchasesManager.inPurchaseIntent is set.
		if (InAppPurchasesManager.inPurchaseIntent)
			return;

		//find the tourney that will end soonest with a valid place.
		BYOCTournament expire = null;
		// Picks the tournament that ends soonest among those still running in which the player
		// currently has a payout and has a recorded last machine.
		foreach (BYOCTournament tourney in activeTourneysList)
		{
			if (tourney.timeEnd.CompareTo(System.DateTime.Now) > 0)
				if (tourney.getPlayerPayout() > 0)
					if (tourney.lastMachinePlayed != null)
					{
						if (expire == null)
							expire = tourney;
						else if (tourney.timeEnd < expire.timeEnd)
							expire = tourney;
					}
		}

		if (expire != null)
		{
			// Minutes left at the moment the notification fires five seconds from now, with a
			// floor of 1; for example, 90 seconds left gives 85 seconds, about 1.42 minutes, shown
			// as "1", and 30 minutes 40 seconds left gives about 30.58, shown as "31".
			TimeSpan ts = expire.timeEnd - System.DateTime.Now.AddSeconds(5);
			string min = Math.Max(ts.TotalMinutes, 1).ToString("##,##0");
			string message = string.Format(Localization.Localize("LN_TOURNAMENT_REMINDER", "WAIT! You are {0} with {1} min left in the Tournament!"),
				Ordinal.GetOrdinalFormat(expire.getPlayerPlace()), min);
			string machine = expire.lastMachinePlayed;
			System.DateTime notificationFireDate = System.DateTime.UtcNow.AddSeconds(5);			
			var machineData = new Dictionary<string, object>();
			// The payload carries the last machine played as the scene together with the
			// notification type value.
			machineData.Add("scene", machine);
			machineData.Add("notification_type", "18");
			LocalNotificationsPlugin.PostNotification(pririto.plugins.NotificationType.GENERAL, notificationFireDate, message, machineData);
		}
	}
}
