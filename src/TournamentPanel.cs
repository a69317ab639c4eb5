/*
 * Builds one tournament plate per entry in SlotsApp.Data.tournaments when the panel is enabled,
 * then after half a second scrolls to the plate named by lastPlayedTournament. CreatePlates reads
 * each entry, adjusts the fee for active sales and specials, derives per-rank prizes, experience
 * and the pool, and hands them to the plate with its level definition. The plates list is the
 * shared state that DestroyPlates empties and GetPlateFromName searches.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TournamentPanel : MonoBehaviour 
{
	private const string NAME_KEY = "name"; 
	private const string PRIZE_POOL_KEY = "prizePool"; 
	private const string FEE_KEY = "fee"; 
	private const string ICON_KEY = "icon"; 
	private const string ORDER_KEY = "order"; 
	private const string FREE_KEY = "free"; 
	
	public GameObject platePrefab;
	public UIGrid grid;
	public TournamentDetails detailWindow;
	public UICenterOnTarget centerOnTarget;
	public int displayCount = 6;
	List<TournamentPlate> plates = new List<TournamentPlate>();
	public static string lastPlayedTournament = string.Empty;

	decimal[] places = new decimal[6]{1, 1, 2, 6, 40, 50};
	
	int numPlayers = 100;

	private const decimal payoutRake = 0.1m; //10% rake
	
	void OnEnable()
	{
		if (SlotsApp.Data == null || SlotsApp.Data.tournaments == null) 
			return;
		displayCount = SlotsApp.Data.tournaments.Count;
		CreatePlates();
		Invoke("CenterOnTarget", 0.5f);
	}

	public void CreatePlates()
	{
		// Plates are rebuilt only when their count differs from displayCount; with an equal count,
		// the existing plates keep their earlier data.
		if(plates.Count != displayCount)
		{
			DestroyPlates();

			for (int i = 0; i < displayCount; i++)
			{
				//Create Object
				GameObject plateObj = NGUITools.AddChild(grid.gameObject, platePrefab);
				
				// load plate/host info
				TournamentPlate plate	= plateObj.GetComponent<TournamentPlate>();
				plates.Add(plate);
				plate.TD = detailWindow;

				Dictionary<string,object> tourney = SlotsApp.Data.tournaments[i];
				string tournamentName = (string)tourney[NAME_KEY];
				decimal fee	= decimal.Parse(tourney[FEE_KEY].ToString());

				// apply timed sales for 2 for 1 tournaments
				if (DefaultHandler<TimedSalesHandler>.Instance.IsTimedSaleActive(SaleType.TimedSale2_Tournament))
				{
					// The timed 2-for-1 sale halves the fee before the prize pool and rewards are
					// derived from it.
					fee /= 2;
				}

				string icon		= (string)tourney[ICON_KEY];
				int order		= int.Parse(tourney[ORDER_KEY].ToString());
				bool free		= tourney.ContainsKey(FREE_KEY);

				// apply payout factor
				decimal parsedFee	= MonoSingletonSelfGenerating<GameplayModifiers>.Instance.IsModifierActive(string.Empty) ? fee * 2m : fee;
				
				// build payout & exp
				decimal[] PrizePerRank = new decimal[] 
				{ 
					Game.tournamentPayoutMults[0]  * parsedFee, 
					Game.tournamentPayoutMults[1]  * parsedFee, 
					Game.tournamentPayoutMults[2]  * parsedFee, 
					Game.tournamentPayoutMults[4]  * parsedFee, 
					Game.tournamentPayoutMults[10] * parsedFee,
					0
				}; 
				
				// The prize array uses multiplier entries 0, 1, 2, 4 and 10 and gives 0 for the
				// sixth rank. Experience uses the same entries, but its sixth value is the fee
				// itself, taken after any timed-sale halving.
				decimal[] exp = new decimal[] 
				{
					Game.tournamentExpMults[0]  * parsedFee, 
					Game.tournamentExpMults[1]  * parsedFee, 
					Game.tournamentExpMults[2]  * parsedFee, 
					Game.tournamentExpMults[4]  * parsedFee, 
					Game.tournamentExpMults[10] * parsedFee,
					fee
				};


				if (SpecialsManager.IsActive(SpecialsManager.double_xp_tournament))
				{
					for (int j = 0; j<exp.Length; j++)
						exp[j] *= 2;
				}
				// When both specials are active, the first three experience entries end up twenty
				// times their base value.
				if ( SpecialsManager.IsActive(SpecialsManager.ten_xp_top_tournament) )
				{
					for (int j = 0; j<=2; j++)
						exp[j] *= 10;
				}
				
				// With the default 100 players, a fee of 1000 gives a pool of 100 × 1000 × 0.9 =
				// 90,000.
				decimal prizePool = numPlayers * fee * (1-payoutRake) ; //central pool 

				// The half-price special is applied after the pool is computed, so it lowers only
				// the buy-in the plate shows and checks credits against, not the pool or the
				// rewards.
				if (SpecialsManager.IsActive(SpecialsManager.half_price_tournament))
				{
					fee = fee * 0.5m;
				}

				plate.SetInfo(icon, tournamentName, numPlayers, prizePool, fee, PrizePerRank, exp, free);
				plateObj.name = String.Format("{0}_tournament", order);

				//Set up level definition
				LevelDefinition machineLevelDef = LevelManager.getLevelDefinition(icon);
				plate.SetLevelDefinition(machineLevelDef);

			}
			grid.Reposition();
		}
	}

	public void DestroyPlates()
	{
		if(plates.Count > 0)
		{
			for(int i = 0; i < plates.Count; i++)
			{
				GameObject go = plates[i].gameObject;
				Destroy(go);
			}
			plates.Clear();
		}
	}

	private void CenterOnTarget()
	{
		TournamentPlate tp = GetPlateFromName(lastPlayedTournament);
		if (tp != null)
		centerOnTarget.RecenterOnGameObject(tp.gameObject);
	}

	/// <summary>
	/// A linear search that returns the first plate whose name matches, or null when none does or
	/// the list is empty.
	/// </summary>
	private TournamentPlate GetPlateFromName (string name)
	{
		TournamentPlate targetPlate =null;
		if(plates.Count > 0 )
		{ 
			for(int i = 0; i < plates.Count; i++)
			{
				if (plates[i].TournamentName == name)
				{
					targetPlate = plates[i];
					break;
				}
			}
		}
		return targetPlate;
	}
}
