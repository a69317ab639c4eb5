/*
 * Builds the tiered catalog of slot-play goals for levels 1 through 9 and registers each one
 * through the inherited AddGoal. Reward amounts and most bet or win thresholds are not fixed
 * numbers. They are fractions scaled by the credit count of the first or last "credits" package,
 * read lazily through two cached static properties. VIP-point targets come from VipHandler, which
 * predicts how many points a hypothetical purchase would add over the player's current total. A
 * few level-2 goals are added only when the player's Facebook task, email or installed Twitter app
 * meet a condition, so the resulting set depends on state at the moment LoadDefinition runs.
 */
using System;

public class SlotsGameplayGoalSet : GoalSet
{	
	/// <summary>
	/// Goal identifiers passed as the first GoalInfo argument; most of them are registered again at
	/// later levels with larger targets and rewards, so an ID alone does not pick out one goal.
	/// </summary>
	public const string GOAL_COLLECT_LOGIN_BONUS			= "goal_collect_login_bonus";
	public const string GOAL_SPIN_NUM_TIMES					= "goal_spin_num_times";
	public const string GOAL_SPIN_NUM_TIMES_ON_MACHINE		= "goal_spin_num_times_on_machine";
	public const string GOAL_GET_NUM_BIG_WINS				= "goal_get_num_big_wins";
	public const string GOAL_BET_ABOVE_NUM					= "goal_bet_above_num";
	public const string GOAL_WIN_ABOVE_NUM					= "goal_win_above_num";
	public const string GOAL_BIG_WIN_ABOVE_NUM				= "goal_big_win_above_num";
	public const string GOAL_WIN_NUM_FREE_SPINS				= "goal_win_num_free_spins";
	public const string GOAL_WIN_ABOVE_NUM_IN_FREE_SPINS	= "goal_win_above_num_in_free_spins";
	public const string GOAL_EARN_NUM_VIP_POINTS			= "goal_earn_num_vip_points";
	public const string GOAL_PLACE_NUM_IN_TOURNAMENT		= "goal_place_num_in_tournament";
	public const string GOAL_WIN_NUM_DOUBLE_UPS				= "goal_win_num_double_ups";
	public const string GOAL_RETRY_FREE_SPINS_NUM_TIMES		= "goal_retry_free_spins_num_times";
	public const string GOAL_LEVEL_UP_NUM_TIMES				= "goal_level_up_num_times";
	public const string GOAL_GAIN_NUM_VIP_LEVELS			= "goal_gain_num_vip_levels";
	public const string GOAL_WIN_JACKPOT					= "goal_win_jackpot";
	public const string GOAL_SMS_INVITE						= "goal_sms_invite";
	public const string GOAL_SUBSCRIBE_BY_EMAIL				= "goal_subscribe_by_email";
	public const string GOAL_CONNECT_TO_FACEBOOK			= "goal_connect_to_facebook";
	public const string GOAL_INVITE_ON_FACEBOOK				= "goal_invite_on_facebook";
	
	public const string KEY_FACEBOOK_LOADING = "goal_facebook_loading";
	public const string KEY_FACEBOOK_CONNECT = "goal_facebook_connect";
	public const string KEY_FACEBOOK_INVITE  = "goal_facebook_invite";

	/// <summary>
	/// Backing caches for base199CreditPackSize and maxCreditPackSize; a value of zero or below
	/// means not yet loaded, so assigning zero forces the next read to query PackagesManager again.
	/// </summary>
	public static decimal _base199CreditPackSize = 0.0m;
	public static decimal _maxCreditPackSize = 0.0m;	
		
	/// <summary>
	/// Each level sits in its own brace block so that level, rewards, range and mult can be
	/// redeclared per block. Package data has to be available before this runs, since nearly every
	/// goal scales from it; if the first package reports zero credits, every reward and small range
	/// computes to zero.
	/// </summary>
	public override void LoadDefinition()
	{					
		{ // level-1 goals
			// The target string given to GoalInfo takes three shapes here: a comma list
			// ("10,15,20"), a hyphen range ("2-3") or a single value ("1"). The range helpers
			// below only produce the comma and single forms.
			int level = 1;
			decimal[] rewards = CreateRewardArray(0.01M, 0.0125M, 0.015M);
			AddGoal(new GoalInfo(GOAL_COLLECT_LOGIN_BONUS, level, 40, 0.0m, rewards, "1", false));
			rewards = CreateRewardArray(0.01M, 0.0125M, 0.015M);
			AddGoal(new GoalInfo(GOAL_SPIN_NUM_TIMES, level, 10, 0.0m, rewards, "10,15,20"));
			rewards = CreateRewardArray(0.01M, 0.0125M, 0.015M);
			// Machine-specific spin goals also pass GoalUIType.MachineButton and a one-element
			// string array, unlike the plain spin goal above.
			AddGoal(new GoalInfo(GOAL_SPIN_NUM_TIMES_ON_MACHINE, level, 10, 0.0m, rewards, "10,15,20", false, GoalUIType.MachineButton, new string[]{"machine"}));
			rewards = CreateRewardArray(0.01M, 0.0125M, 0.015M);
			AddGoal(new GoalInfo(GOAL_GET_NUM_BIG_WINS, level, 10, 0.0m, rewards, "2"));
		}
		
		{ // level-2 goals
			int level = 2;
			decimal[] rewards = CreateRewardArray(0.015M, 0.0175M, 0.02M);
			AddGoal(new GoalInfo(GOAL_SPIN_NUM_TIMES_ON_MACHINE, level, 10, 0.0m, rewards, "20,25,30", false, GoalUIType.MachineButton, new string[]{"machine"}));
			rewards = CreateRewardArray(0.015M, 0.0175M, 0.02M);
			AddGoal(new GoalInfo(GOAL_GET_NUM_BIG_WINS, level, 10, 0.0m, rewards, "2-3"));
			// Small ranges scale from the first package: with a 1000-credit first package, 0.05
			// and 0.075 give the threshold pair 50 and 75 joined by a comma.
			string range = SmallPackRange(0.05M, 0.075M);
			rewards = CreateRewardArray(0.015M, 0.0175M, 0.02M);
			AddGoal(new GoalInfo(GOAL_BET_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			range = SmallPackRange(0.05M, 0.075M);
			rewards = CreateRewardArray(0.015M, 0.0175M, 0.02M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			// Equal bounds still yield a two-value string, here the same number twice (100,100 for
			// a 1000-credit first package).
			range = SmallPackRange(0.10M, 0.10M);
			rewards = CreateRewardArray(0.015M, 0.0175M, 0.02M);
			AddGoal(new GoalInfo(GOAL_BIG_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			rewards = CreateRewardArray(0.015M, 0.0175M, 0.02M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_FREE_SPINS, level, 10, 0.0m, rewards, "5,10"));
			rewards = CreateRewardArray(0.015M, 0.0175M, 0.02M);
			AddGoal(new GoalInfo(GOAL_LEVEL_UP_NUM_TIMES, level, 10, 0.0m, rewards, "1"));
			
			// The two Facebook checks compare against different task strings, so at most one
			// Facebook goal is added per load.
			if (FacebookPlugin.AvailableTask == "task_login") {
				rewards = CreateRewardArray(0.05M, 0.05M, 0.05M);
				AddGoal(new GoalInfo(GOAL_CONNECT_TO_FACEBOOK, level, 10, 0.0m, rewards, "1", false, GoalUIType.FacebookButton));
			}
			if (FacebookPlugin.AvailableTask == "task_invite") {
				rewards = CreateRewardArray(0.05M, 0.05M, 0.05M);
				AddGoal(new GoalInfo(GOAL_INVITE_ON_FACEBOOK, level, 10, 0.0m, rewards, "1", false, GoalUIType.FacebookButton));
			}
			// Only an exactly empty email adds the subscribe goal; a null email compares unequal
			// to string.Empty and skips it.
			if (App.Player.Email == string.Empty) {
				rewards = CreateRewardArray(0.05M, 0.05M, 0.05M);
				AddGoal(new GoalInfo(GOAL_SUBSCRIBE_BY_EMAIL, level, 10, 0.0m, rewards, "1", false, GoalUIType.DefaultButton));
			}
			// The tweet goal depends on the Twitter app being found on the device at load time;
			// GOAL_POST_A_TWEET is declared at the end of the class.
			if (pririto.plugins.IntentPlugin.isAppInstalledInDevice(pririto.plugins.IntentPlugin.Network.TWITTER))
			{
				rewards = CreateRewardArray(0.05M, 0.05M, 0.05M); 
				AddGoal(new GoalInfo(GOAL_POST_A_TWEET, level, 10, 0.0m, rewards, "1", false, GoalUIType.TwitterButton));
			}
		}
		
		{ // level-3 goals
			int level = 3;
			decimal[] rewards = CreateRewardArray(0.02M, 0.0225M, 0.025M);
			AddGoal(new GoalInfo(GOAL_SPIN_NUM_TIMES_ON_MACHINE, level, 10, 0.0m, rewards, "25,30,35", false, GoalUIType.MachineButton, new string[]{"machine"}));
			rewards = CreateRewardArray(0.02M, 0.0225M, 0.025M);
			AddGoal(new GoalInfo(GOAL_GET_NUM_BIG_WINS, level, 10, 0.0m, rewards, "3-5"));
			string range = SmallPackRange(0.1M, 0.125M);
			rewards = CreateRewardArray(0.02M, 0.0225M, 0.025M);
			AddGoal(new GoalInfo(GOAL_BET_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			range = SmallPackRange(0.1M, 0.125M);
			rewards = CreateRewardArray(0.02M, 0.0225M, 0.025M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			range = SmallPackRange(0.125M, 0.125M);
			rewards = CreateRewardArray(0.02M, 0.0225M, 0.025M);
			AddGoal(new GoalInfo(GOAL_BIG_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			rewards = CreateRewardArray(0.02M, 0.0225M, 0.025M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_FREE_SPINS, level, 10, 0.0m, rewards, "15,20,25"));
			range = SmallPackRange(0.075M, 0.10M);
			rewards = CreateRewardArray(0.02M, 0.0225M, 0.025M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM_IN_FREE_SPINS, level, 10, 0.0m, rewards, range));
			// The VIP target is the points gap to the player's highest earlier purchase, or to the
			// first credits package when the last price is under 1.99; see
			// VIPHighestPurchaseRange.
			range = VIPHighestPurchaseRange();
			rewards = CreateRewardArray(0.035M, 0.0375M, 0.04M);
			AddGoal(new GoalInfo(GOAL_EARN_NUM_VIP_POINTS, level, 10, 0.0m, rewards, range, false, GoalUIType.StoreButton));
			rewards = CreateRewardArray(0.02M, 0.0225M, 0.025M);
			AddGoal(new GoalInfo(GOAL_LEVEL_UP_NUM_TIMES, level, 10, 0.0m, rewards, "2,3"));
		}
		
		{ // level-4 goals
			int level = 4;
			decimal[] rewards = CreateRewardArray(0.02M, 0.025M, 0.03M);
			AddGoal(new GoalInfo(GOAL_SPIN_NUM_TIMES_ON_MACHINE, level, 10, 0.0m, rewards, "40,45,50", false, GoalUIType.MachineButton, new string[]{"machine"}));
			rewards = CreateRewardArray(0.02M, 0.025M, 0.03M);
			AddGoal(new GoalInfo(GOAL_GET_NUM_BIG_WINS, level, 10, 0.0m, rewards, "5-10"));
			
			// From level 4 on, thresholds scale from the last package through MaxPackRange instead
			// of the first package, and mult grows by level: 0.2 here, 1.5 at level 8 and 3 at
			// level 9.
			decimal mult = 0.2M;
			string range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.045M, 0.05M, 0.055M);
			AddGoal(new GoalInfo(GOAL_BET_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			
			mult = 0.2M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.045M, 0.05M, 0.055M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			
			mult = 0.25M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.045M, 0.05M, 0.055M);
			AddGoal(new GoalInfo(GOAL_BIG_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			rewards = CreateRewardArray(0.02M, 0.025M, 0.03M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_FREE_SPINS, level, 10, 0.0m, rewards, "25,30,35"));
			
			mult = 0.25M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.045M, 0.05M, 0.055M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM_IN_FREE_SPINS, level, 10, 0.0m, rewards, range));
			
			rewards = CreateRewardArray(0.02M, 0.025M, 0.03M);
			// Tournament and double-up goals pass 20 in the third argument where most goals pass
			// 10; the VIP-level goals at levels 7 and 8 pass 30 and the jackpot goal passes 5.
			AddGoal(new GoalInfo(GOAL_PLACE_NUM_IN_TOURNAMENT, level, 20, 0.0m, rewards, "20-25"));
			
			rewards = CreateRewardArray(0.045M, 0.05M, 0.055M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_DOUBLE_UPS, level, 20, 0.0m, rewards, "5-7"));
			
			rewards = CreateRewardArray(0.09M, 0.1m, 0.11M);
			AddGoal(new GoalInfo(GOAL_RETRY_FREE_SPINS_NUM_TIMES, level, 10, 0.0m, rewards, "1"));
		}
		
		{ // level-5 goals
			int level = 5;
			decimal[] rewards = CreateRewardArray(0.025M, 0.0375M, 0.05M);
			AddGoal(new GoalInfo(GOAL_SPIN_NUM_TIMES_ON_MACHINE, level, 10, 0.0m, rewards, "50,55,60", false, GoalUIType.MachineButton, new string[]{"machine"}));
			rewards = CreateRewardArray(0.025M, 0.0375M, 0.05M);
			AddGoal(new GoalInfo(GOAL_GET_NUM_BIG_WINS, level, 10, 0.0m, rewards, "10-15"));
			
			decimal mult = 0.25M;
			string range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.045M, 0.05M, 0.055M);
			AddGoal(new GoalInfo(GOAL_BET_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			
			mult = 0.25M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.045M, 0.05M, 0.055M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			
			// This literal is one third at decimal precision; with a 30000-credit last package the
			// product is just under 10000 and rounds to 10000.
			mult = 0.3333333333333333333333333333m;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.045M, 0.05M, 0.055M);
			AddGoal(new GoalInfo(GOAL_BIG_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			rewards = CreateRewardArray(0.025M, 0.0375M, 0.05M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_FREE_SPINS, level, 10, 0.0m, rewards, "35,40,45"));
			
			mult = 0.3333333333333333333333333333m;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.045M, 0.05M, 0.055M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM_IN_FREE_SPINS, level, 10, 0.0m, rewards, range));
			
			rewards = CreateRewardArray(0.025M, 0.0375M, 0.05M);
			AddGoal(new GoalInfo(GOAL_PLACE_NUM_IN_TOURNAMENT, level, 20, 0.0m, rewards, "15-20"));
			
			rewards = CreateRewardArray(0.045M, 0.05M, 0.055M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_DOUBLE_UPS, level, 20, 0.0m, rewards, "7-12"));
			
			rewards = CreateRewardArray(0.09M, 0.1m, 0.11M);
			AddGoal(new GoalInfo(GOAL_RETRY_FREE_SPINS_NUM_TIMES, level, 10, 0.0m, rewards, "2-3"));
			
			rewards = CreateRewardArray(0.025M, 0.0375M, 0.05M);
			AddGoal(new GoalInfo(GOAL_LEVEL_UP_NUM_TIMES, level, 10, 0.0m, rewards, "3-5"));
		}
		
		{ // level-6 goals
			int level = 6;
			decimal[] rewards = CreateRewardArray(0.09M, 0.1m, 0.11M);
			AddGoal(new GoalInfo(GOAL_GET_NUM_BIG_WINS, level, 10, 0.0m, rewards, "15-20"));
			
			decimal mult = 0.3333333333333333333333333333M;
			string range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.05M, 0.075M, 0.1M);
			AddGoal(new GoalInfo(GOAL_BET_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			
			mult = 0.3333333333333333333333333333M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.05M, 0.075M, 0.1M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			
			mult = 0.4M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.05M, 0.075M, 0.1M);
			AddGoal(new GoalInfo(GOAL_BIG_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			rewards = CreateRewardArray(0.09M, 0.1m, 0.11M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_FREE_SPINS, level, 10, 0.0m, rewards, "45,50,55"));
			
			mult = 0.4M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.05M, 0.075M, 0.1M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM_IN_FREE_SPINS, level, 10, 0.0m, rewards, range));
			
			range = VIPHighestPurchaseRange();
			rewards = CreateRewardArray(0.1M, 0.125M, 0.15M);
			AddGoal(new GoalInfo(GOAL_EARN_NUM_VIP_POINTS, level, 10, 0.0m, rewards, range, false, GoalUIType.StoreButton));
			
			rewards = CreateRewardArray(0.05M, 0.075M, 0.1M);
			AddGoal(new GoalInfo(GOAL_PLACE_NUM_IN_TOURNAMENT, level, 10, 0.0m, rewards, "10-15"));
			
			rewards = CreateRewardArray(0.05M, 0.075M, 0.1M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_DOUBLE_UPS, level, 10, 0.0m, rewards, "15-20"));
			
			rewards = CreateRewardArray(0.1M, 0.125M, 0.15M);
			AddGoal(new GoalInfo(GOAL_RETRY_FREE_SPINS_NUM_TIMES, level, 10, 0.0m, rewards, "2"));
			
			rewards = CreateRewardArray(0.05M, 0.075M, 0.1M);
			AddGoal(new GoalInfo(GOAL_LEVEL_UP_NUM_TIMES, level, 10, 0.0m, rewards, "4-6"));
		}
		
		{ // level-7 goals
			int level = 7;
			decimal[] rewards = CreateRewardArray(0.075M, 0.1M, 0.125M);
			AddGoal(new GoalInfo(GOAL_SPIN_NUM_TIMES_ON_MACHINE, level, 10, 0.0m, rewards, "70,80,90,100", false, GoalUIType.MachineButton, new string[]{"machine"}));
			rewards = CreateRewardArray(0.075M, 0.1M, 0.125M);
			AddGoal(new GoalInfo(GOAL_GET_NUM_BIG_WINS, level, 10, 0.0m, rewards, "20-25"));
			
			decimal mult = 0.5M;
			string range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.2M, 0.25M, 0.3M);
			AddGoal(new GoalInfo(GOAL_BET_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			
			mult = 0.5M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.2M, 0.25M, 0.3M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			
			// Two thirds with the last digit rounded up; with a 30000-credit last package the
			// product is just over 20000 and rounds to 20000.
			mult = 0.6666666666666666666666666667m;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.2M, 0.25M, 0.3M);
			AddGoal(new GoalInfo(GOAL_BIG_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			rewards = CreateRewardArray(0.075M, 0.1M, 0.125M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_FREE_SPINS, level, 10, 0.0m, rewards, "60,70,80"));
			
			mult = 0.6666666666666666666666666667m;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.2M, 0.25M, 0.3M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM_IN_FREE_SPINS, level, 10, 0.0m, rewards, range));
			
			rewards = CreateRewardArray(0.2M, 0.25M, 0.3M);
			AddGoal(new GoalInfo(GOAL_PLACE_NUM_IN_TOURNAMENT, level, 20, 0.0m, rewards, "5-10"));
			
			rewards = CreateRewardArray(0.2M, 0.25M, 0.3M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_DOUBLE_UPS, level, 20, 0.0m, rewards, "25-35"));
			
			rewards = CreateRewardArray(0.2M, 0.25M, 0.3M);
			AddGoal(new GoalInfo(GOAL_RETRY_FREE_SPINS_NUM_TIMES, level, 10, 0.0m, rewards, "3-5"));
			
			rewards = CreateRewardArray(0.075M, 0.1M, 0.125M);
			AddGoal(new GoalInfo(GOAL_LEVEL_UP_NUM_TIMES, level, 20, 0.0m, rewards, "7-10"));
			
			rewards = CreateRewardArray(0.375M, 0.5M, 0.625M);
			AddGoal(new GoalInfo(GOAL_GAIN_NUM_VIP_LEVELS, level, 30, 0.0m, rewards, "1", false, GoalUIType.StoreButton));
		}
		
		{ // level-8 goals
			int level = 8;
			decimal[] rewards = CreateRewardArray(0.175M, 0.2M, 0.225M);
			AddGoal(new GoalInfo(GOAL_GET_NUM_BIG_WINS, level, 10, 0.0m, rewards, "30-40"));
			// A mult of 1 makes the threshold equal to the last package's full credit count.
			decimal mult = 1;
			string range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.375M, 0.5M, 0.625M);
			AddGoal(new GoalInfo(GOAL_BET_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			
			mult = 1;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.375M, 0.5M, 0.625M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			
			mult = 1.5M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.375M, 0.5M, 0.625M);
			AddGoal(new GoalInfo(GOAL_BIG_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			rewards = CreateRewardArray(0.175M, 0.2M, 0.225M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_FREE_SPINS, level, 10, 0.0m, rewards, "80,90,100"));
			
			mult = 1.5M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(0.375M, 0.5M, 0.625M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM_IN_FREE_SPINS, level, 10, 0.0m, rewards, range));
			
			rewards = CreateRewardArray(0.375M, 0.5M, 0.625M);
			AddGoal(new GoalInfo(GOAL_PLACE_NUM_IN_TOURNAMENT, level, 20, 0.0m, rewards, "1-5"));
			
			rewards = CreateRewardArray(0.375M, 0.5M, 0.625M);
			AddGoal(new GoalInfo(GOAL_WIN_NUM_DOUBLE_UPS, level, 20, 0.0m, rewards, "35-50"));
			
			rewards = CreateRewardArray(0.375M, 0.5M, 0.625M);
			AddGoal(new GoalInfo(GOAL_RETRY_FREE_SPINS_NUM_TIMES, level, 10, 0.0m, rewards, "5-7"));
			
			rewards = CreateRewardArray(0.375M, 0.5M, 0.625M);
			AddGoal(new GoalInfo(GOAL_GAIN_NUM_VIP_LEVELS, level, 30, 0.0m, rewards, "1", false, GoalUIType.StoreButton));
		}
		
		
		{ // level-9 goals
			int level = 9;
			
			decimal mult = 2M;
			string range = MaxPackRange(mult);
			decimal[] rewards = CreateRewardArray(1M, 1.5M, 2M);
			AddGoal(new GoalInfo(GOAL_BET_ABOVE_NUM, level, 10, 0.0m, rewards, range));

			mult = 2M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(1M, 1.5M, 2M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));

			mult = 3M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(1M, 1.5M, 2M);
			AddGoal(new GoalInfo(GOAL_BIG_WIN_ABOVE_NUM, level, 10, 0.0m, rewards, range));
			
			mult = 3M;
			range = MaxPackRange(mult);
			rewards = CreateRewardArray(1M, 1.5M, 2M);
			AddGoal(new GoalInfo(GOAL_WIN_ABOVE_NUM_IN_FREE_SPINS, level, 10, 0.0m, rewards, range));

			// Level 9 is the only level that takes its VIP target from VIPBigPurchaseRange, which
			// yields a two-value range instead of one number.
			range = VIPBigPurchaseRange();
			rewards = CreateRewardArray(2.5M, 5M, 7.5M);
			AddGoal(new GoalInfo(GOAL_EARN_NUM_VIP_POINTS, level, 10, 0.0m, rewards, range, false, GoalUIType.StoreButton));
			
			rewards = CreateRewardArray(0.375M, 0.5M, 0.625M);
			AddGoal(new GoalInfo(GOAL_GAIN_NUM_VIP_LEVELS, level, 10, 0.0m, rewards, "1", false, GoalUIType.StoreButton));
			
			// Jackpot rewards are 25, 50 and 75 times the first package's credits, the largest
			// multiples in the table.
			rewards = CreateRewardArray(25M, 50M, 75M);
			AddGoal(new GoalInfo(GOAL_WIN_JACKPOT, level, 5, 0.0m, rewards, "1"));
		}
	}
	
	/// <summary>
	/// Always returns three entries, each a fraction of the first package's credits rounded to a
	/// whole number. Math.Round on decimal rounds halves to even, so with a 1000-credit package
	/// 0.0125 (12.5) gives 12 while 0.0375 (37.5) gives 38.
	/// </summary>
	public static decimal[] CreateRewardArray(decimal r1, decimal r2, decimal r3)
	{
		decimal[] rewards = new decimal[3];
		rewards[0] = Math.Round(r1 * base199CreditPackSize);
		rewards[1] = Math.Round(r2 * base199CreditPackSize); 
		rewards[2] = Math.Round(r3 * base199CreditPackSize);	
		return rewards;
	}
	
	/// <summary>
	/// Returns the two rounded bounds joined by a comma with no space; both bounds scale from the
	/// first package, as in CreateRewardArray.
	/// </summary>
	public static string SmallPackRange(decimal r1, decimal r2) 
	{
		string smallRange = string.Empty;
		smallRange += Math.Round(r1 * base199CreditPackSize).ToString() + "," + Math.Round(r2 * base199CreditPackSize).ToString();
		return smallRange;
	}
	
	/// <summary>
	/// Returns one rounded number rather than a pair: mult times the last package's credits, so
	/// 0.25 of a 40000-credit package gives 10000.
	/// </summary>
	public static string MaxPackRange(decimal mult)
	{
		string bigRange = string.Empty;
		bigRange += Math.Round(mult * maxCreditPackSize).ToString();
		return bigRange;
	}
	
	/// <summary>
	/// Returns a single number as text. VipHandler predicts the player's VIP total after buying
	/// their highest earlier item at their last purchase price, and the points they already hold
	/// are subtracted from that prediction.
	/// </summary>
	public static string VIPHighestPurchaseRange()
	{
		string range = string.Empty;
		PurchaseModel pm = new PurchaseModel();
		pm.Id = App.Player.MaxItemPurchased;
		pm.SalePrice = App.Player.LastPurchasePrice;
		// A last price under 1.99 is replaced by the first credits package at 1.99, so the
		// prediction never uses a lower price.
		if (pm.SalePrice < 1.99f) {
			pm.Id = PackagesManager.GetPackageByIndex("credits", 0).getString("id", string.Empty);
			pm.SalePrice = 1.99f;
		}
		// Subtracting the current total turns the predicted total into the points still to be
		// earned.
		range += (VipHandler.Instance.HypothesizeTotalVIPPointsFromPurchase(pm) - VipHandler.Instance.TotalPlayerPoints).ToString();
		return range;
	}

	/// <summary>
	/// Returns two comma-joined VIP-point gaps. The first is for the highest-index package below
	/// the last one whose sale price is 49.99 or less, and the second is for the package right
	/// after it.
	/// </summary>
	public static string VIPBigPurchaseRange()
	{
		string range = string.Empty;
		// Starting at Count - 2 keeps count + 1 inside the list, since the second lookup reads the
		// next package.
		int count = PackagesManager.GetPackages("credits").Count - 2;
		// With fewer than two credits packages there is no pair to price, so a fixed single value
		// is returned instead.
		if (count < 0) return "4610";
		// Walks indices downward and stops at the first price at or under 49.99. Index 0 is never
		// tested, so if no higher index qualifies the loop ends at 0 and the first two packages
		// are used. Example: prices 1.99, 4.99, 9.99, 19.99, 49.99, 99.99 start count at 4, which
		// passes at once, so packages 4 and 5 are priced.
		for (; count > 0; count--)
		{
			float sale_price = PackagesManager.GetPackageByIndex("credits", count).getFloat("sale_price", 0.0f);
			if (sale_price <= 49.99f) {
				break;
			}
		}
		// A sale price missing from the package data reads as 0.0, and that value goes to
		// VipHandler unchanged.
		PurchaseModel pm = new PurchaseModel();
		pm.Id = PackagesManager.GetPackageByIndex("credits", count).getString("id", string.Empty);
		pm.SalePrice = PackagesManager.GetPackageByIndex("credits", count).getFloat("sale_price", 0.0f);
		range += (VipHandler.Instance.HypothesizeTotalVIPPointsFromPurchase(pm) - VipHandler.Instance.TotalPlayerPoints).ToString() + ",";
		// The same PurchaseModel is reused for the next package; its Id and SalePrice are
		// overwritten only after the first gap has already been appended.
		pm.Id = PackagesManager.GetPackageByIndex("credits", count + 1).getString("id", string.Empty);
		pm.SalePrice = PackagesManager.GetPackageByIndex("credits", count + 1).getFloat("sale_price", 0.0f);
		range += (VipHandler.Instance.HypothesizeTotalVIPPointsFromPurchase(pm) - VipHandler.Instance.TotalPlayerPoints).ToString();
		return range;
	}

	/// <summary>
	/// Lazily reads the credit amount of package index 0 in "credits" and caches it. Only a
	/// positive result is kept, so a zero reply is requested again on every read.
	/// </summary>
	public static decimal base199CreditPackSize 
	{
		get {
			if (_base199CreditPackSize <= 0) {
				_base199CreditPackSize = PackagesManager.GetCreditsAmountByIndex("credits", 0);
			}
			return _base199CreditPackSize;
		}
	}
	
	/// <summary>
	/// Same lazy cache as base199CreditPackSize, but for the last package, at index Count - 1 of
	/// "credits".
	/// </summary>
	public static decimal maxCreditPackSize 
	{
		get {
			if (_maxCreditPackSize <= 0) {
				_maxCreditPackSize = PackagesManager.GetCreditsAmountByIndex("credits", PackagesManager.GetPackages("credits").Count - 1);
			}
			return _maxCreditPackSize;
		}
	}
	
	public static string TwitterPathToImage = null;
	/// <summary>
	/// ID for the level-2 tweet goal, which is added only when IntentPlugin reports Twitter as
	/// installed.
	/// </summary>
	public const string GOAL_POST_A_TWEET = "goal_post_tweet";
}
