/*
 * Holds one int enum of sprite indices, grouped under comments that name texture sheets such as
 * TITLE.TM2, SCORE.TM2 or STAT.TM2. Numbering restarts inside many groups, so several names share
 * a value. SPR_AIM, SPR_PLANET, SPR_TITLE, SPR_RADAR_FONT, SPR_STAT_title and SCR_shop are all 0,
 * and SCR_credit1, SCR_epilog1, SPR_option_calibration_calibration and SPR_shop are all 83. A
 * value is therefore meaningful only together with the sheet it is drawn from.
 */
using UnityEngine;

public class EnumSprite
{
	
	/// <summary>
	/// Because members repeat values, a switch over SPR cannot use two names with the same value as
	/// separate case labels, since the compiler rejects duplicate case constants.
	/// </summary>
	public enum SPR : int
	{
		// Status: 015
		//  End:   032
		SPR_AIM = 0,
		/// <summary>
		/// Members without an initializer take the previous value plus one, so SPR_BULLET is 1,
		/// SPR_BULLETA to SPR_BULLETF are 2 to 7, and SPR_EXPLO is 8 before SPR_FLASH jumps to 11.
		/// </summary>
		SPR_BULLET,
		SPR_BULLETA,
		SPR_BULLETB,
		SPR_BULLETC,
		SPR_BULLETD,
		SPR_BULLETE,
		SPR_BULLETF,
		SPR_EXPLO,
		SPR_FLASH = 11,
		SPR_SMOKE = 14,
		SPR_SPACEDUST = 22,
		SPR_LOCK,
		SPR_SHADOW,
		SPR_SNOW,
		SPR_EXPLO2,
		SPR_IMPACT1 = 39,
		SPR_IMPACT2 = 43,
		SPR_FIRE_DRAGON = 46,
		
		// start of planets
		SPR_PLANET = 0,
		// end of planets
		//  End:   1660
		
		// TITLE.TM2
		// Status: 015
		//  End: 035
		
		SPR_TITLE = 0,
		/// <summary>
		/// Counted from SPR_TITLE = 0, each name sits next to its J partner: SPR_CONT is 1 and
		/// SPR_CONTJ is 2, on up to SPR_TUTORIALJ at 8.
		/// </summary>
		SPR_CONT,
		SPR_CONTJ,
		SPR_NEW_GAME,
		SPR_NEW_GAMEJ,
		SPR_OPTION,
		SPR_OPTIONJ,
		SPR_TUTORIAL,
		SPR_TUTORIALJ,
		SPR_COPYIGHT,
		SPR_RATEUS,
		SPR_LATER,
		SPR_RATEUSJ,
		SPR_LATERJ,
		SCR_RATE,
		
		// SCORE.TM2
		// End: 015 - start of light tiles!
		SPR_RADAR_FONT = 0,
		// 0 - 9
		// + 10 - 12
		SPR_SCORE_FONT = 13,
		// ... 13 - 23
		SPR_TIME = 23,
		SPR_SCORE = 24,
		SPR_COMPLETED = 25,
		SPR_RADAR_FRAME = 26,
		SPR_GOOD = 27,
		SPR_FANTASTIC = 28,
		SPR_AWESOME = 29,
		SPR_TERRIFIC = 30,
		SPR_GROOVY = 31,
		SPR_ROCKIN = 32,
		SPR_BOOSTER = 33,
		SPR_TIMEOUT = 34,
		SPR_GAME_OVER = 35,
		SPR_SYSTEM_CHECK = 36,
		SPR_GET_READY = 37,
		SPR_CONTINUE = 38,
		SPR_CONTINUE_FONT = 39,
		// 40 - 48
		SPR_HURRY_UP = 49,
		SPR_HIT = 50,
		SPR_HIT_FONT = 51,
		// 59
		SPR_POINT_FONT = 60,
		// 61 - 70
		SPR_FIGHT = 71,
		SPR_DESTINATION = 72,
		SPR_REACHED = 73,
		SPR_NO_LOCK_ENERGY = 74,
		SPR_NO_TARGET_AVAILABLE = 75,
		SPR_LOCK_ENERGY_TOO_LOW = 76,
		SPR_HOLD_FIRE = 77,
		SPR_WARNING_NO_SHIELD = 78,
		SPR_PAUSE = 79,
		SPR_RETURN_TO_GAME = 80,
		SPR_QUIT = 81,
		SPR_YES = 82,
		SPR_NO = 83,
		/// <summary>
		/// Each J name here is exactly 10 above its partner, so 74 maps to 84 and SPR_NO at 83 maps
		/// to SPR_NOJ at 93.
		/// </summary>
		SPR_NO_LOCK_ENERGYJ = 84,
		SPR_NO_TARGET_AVAILABLEJ = 85,
		SPR_LOCK_ENERGY_TOO_LOWJ = 86,
		SPR_HOLD_FIREJ = 87,
		SPR_WARNING_NO_SHIELDJ = 88,
		SPR_PAUSEJ = 89,
		SPR_RETURN_TO_GAMEJ = 90,
		SPR_QUITJ = 91,
		SPR_YESJ = 92,
		SPR_NOJ = 93,
		SPR_GAUGE = 94,
		SPR_B = 95,
		SPR_A = 96,
		SPR_PAUSE_BUTTON = 97,
		SPR_PAD = 98,
		SPR_STICK = 99,
		SPR_ARROW = 100,
		SPR_COVER_5 = 101,
		SPR_COVER_4 = 102,
		SPR_COVER_3 = 103,
		SPR_COVER_2 = 104,
		SPR_COVER_1 = 105,
		SPR_DIGITAL_PAD = 106,
		SPR_WARNING_MISSILE = 107,
		SPR_C = 108,
		SPR_ICON_em = 109,
		SPR_ICON_zeus = 110,
		SPR_ICON_cannon = 111,
		SPR_ICON_back = 112,
		SPR_ICON_plasma = 113,
		SPR_GO = 114,
		SPR_VS = 115,
		SPR_WRONGWAY = 116,
		SPR_LOWENERGY = 117,
		SPR_UI_RANKING = 118,
		SPR_UI_CHAMPION = 119,
		SPR_CHECKPOINT = 120,
		SPR_NAME = 121,
		//  End: 142
		
		// GAME01.TM2
		// 122 - 132
		SPR_BOSS1 = 143,
		SPR_BOSS2 = 144,
		SPR_BOSS3 = 145,
		SPR_BOSS4 = 146,
		SPR_BOSS5 = 147,
		// 148 - 166
		// 167 - 173
		// 174 - 242
		SPR_UI_donut = 148,
		// 243
		SPR_UI_font = 149, 
		// HUD_SS.TM2 + 245
		SPR_UI_flags = 245,
		// 246 - 322
		// 323 - 341
		// End: 341 - Light

		// RADAR
		SCR_RADAR = 321,

		// MINOS
		SCR_MINOS = 322,

		// BOSS
		SCR_BOSS = 323,
		
		// STAT.TM2
		// 365
		SPR_STAT_title = 0,
		SPR_STAT_robot = 1,
		// 437
		SPR_STAT_BADGE = 2,
		SPR_STAT_enemy_destroyed = 22,
		SPR_STAT_bonus_collected = 23,
		SPR_STAT_shoot_accuracy = 24,
		SPR_STAT_dodge_accuracy = 25,
		SPR_STAT_time_bonus = 26,
		SPR_STAT_score = 27,
		// 439
		// 450
		SPR_STAT_number_slash = 28,
		SPR_STAT_number_percent = 29,
		SPR_STAT_number_led = 30,
		/// <summary>
		/// SPR_STAT_number_led at 30 and SPR_STAT_number_normal at 40 leave 31 to 39 unnamed
		/// between them.
		/// </summary>
		SPR_STAT_number_normal = 40,
		SPR_STAT_gauge = 50,
		SPR_STAT_rank = 51,
		SPR_STAT_button_right = 52,
		SPR_STAT_button_left = 53,
		SPR_STAT_button_rightR = 54,
		SPR_STAT_button_leftL = 55,
		
		// LEAD.TM2
		// 458
		SPR_LEAD_flagbox = 56,
		SPR_LEAD_leaderboard = 57,
		SPR_LEAD_onlineleaderboad = 58,
		SPR_LEAD_name = 59,
		SPR_LEAD_level = 60,
		SPR_LEAD_rank = 61,
		SPR_LEAD_score = 62,
		SPR_LEAD_bars = 63,
		// 461
		SPR_LEAD_entername = 66,
		SPR_LEAD_namebox = 67,
		SPR_LEAD_robo2 = 68,
		// 465
		SPR_LEAD_scorebox = 72,
		SPR_LEAD_stage = 73,
		// 568
		
		// CREDIT.TM2
		// 569
		SCR_credit1 = 83,
		SCR_credit2 = 84,
		SCR_credit3 = 85,
		SCR_credit4 = 86,
		// CREDIT2.TM2
		// 575
		SCR_epilog1 = 83,
		SCR_epilog2 = 84,
		SCR_epilog3 = 85,
		// EPILOG.TM2
		// 578
		SPR_epilog_ENG = 86,
		SPR_epilog_JP = 89,
		
		// OPTION.TM2, CALIB.TM2, PHONE.TM2
		// 579
		SPR_option_calibration_calibration = 83,
		// 585
		SPR_option_calibphone = 91,
		// 586
		SPR_option_input_mode = 93,
		SPR_option_input_notmapped = 97,
		// 590
		SPR_option_controls = 99,
		// 605
		SPR_option_game = 117,
		// 609
		SPR_option_misc = 135,
		// 611
		SPR_option_online = 145,
		// 612
		SPR_option_sound = 153,
		// 616
		SPR_net_en = 161,
		SPR_net_jp = 177,
		// 620
		
		// SHOP.TM2
		// 721
		SCR_shop = 0,
		SPR_shop = 83,
		// 963
		
	};	
	
}
