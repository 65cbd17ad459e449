/*
 * Draws and steps the in-game HUD overlays through SpriteOverlay: the hit-combo panel, the
 * floating combo bonus score, the spoken-comment banner, gauges, the boss bar and letterbox bands.
 * The combo runs as a state machine held in shared static fields. record_hit_bonus and
 * reset_hit_bonus set Hit_Flag, and gere_hit_bonus moves it one step per call. When the panel
 * finishes, gere_hit_bonus banks the combo into Hit_Bonus, starts Hit_Bonus_Cpt for
 * affiche_onscreen_hit_bonus and calls verdicte_hit. verdicte_hit may then start the banner that
 * gere_commentaire_bonus animates through Commentaire_Flag.
 */
using System;
using UnityEngine;

public partial class GameController : MonoBehaviour
{
	/// <summary>
	/// Writes the decimal digits of v into dest from place value div downward and returns the next
	/// free index. Leading zeros are skipped unless pad0 is set, and once a digit is written pad0
	/// stays true so inner zeros are kept. Example: v=305, div=1000, pad0=false writes 3,0,5 and
	/// returns index+3. With v=0 and pad0=false nothing is written.
	/// </summary>
	public static ushort conv_number(ref int[] dest, ushort index, int v, int div, bool pad0)
	{
		while (div > 0)
		{
			int num = v / div;
			// Strips the digit just taken, so the next lower place sees only the remainder.
			v -= num * div;
			if (num > 0 || pad0)
			{
				int[] array = dest;
				ushort num2 = index;
				index = (ushort)(num2 + 1);
				array[(int)num2] = num;
				pad0 = true;
			}
			div /= 10;
		}
		return index;
	}

	/// <summary>
	/// From idle (flag 0) the first hit only starts counting in state 1, with no panel shown. Each
	/// later hit up to 9 increments Hit_Nb. From state 1 it goes to the slide-in state 2, and from
	/// any other state to the shake state 3, restarting Hit_Cpt. Once Hit_Nb is 9, further hits
	/// change nothing.
	/// </summary>
	public static void record_hit_bonus()
	{
		if (GameController.Hit_Flag == 0)
		{
			GameController.Hit_Flag = 1;
			GameController.Hit_Cpt = 0;
			GameController.Hit_Nb = 1;
			return;
		}
		if (GameController.Hit_Nb < 9)
		{
			GameController.Hit_Nb += 1;
			if (GameController.Hit_Flag == 1)
			{
				GameController.Hit_Flag = 2;
				GameController.Hit_Cpt = 0;
				return;
			}
			GameController.Hit_Flag = 3;
			GameController.Hit_Cpt = 0;
		}
	}

	/// <summary>
	/// Starts the plain slide-out state 6 from offset 128 unless the combo is idle or already in
	/// the scoring slide-out state 5, so a combo being scored is not cancelled. Hit_Nb is left as
	/// is; record_hit_bonus restarts it at 1 once the flag is back to 0.
	/// </summary>
	public static void reset_hit_bonus()
	{
		if (GameController.Hit_Flag != 0 && GameController.Hit_Flag != 5)
		{
			GameController.Hit_Flag = 6;
			GameController.Hit_Cpt = 128;
		}
	}

	/// <summary>
	/// Chooses a comment tier from Hit_Nb: 5 gives tier 1, 6 gives 2, 7 gives 3. Eight or more
	/// alternates between tiers 4 and 5, because Hit_Bonus_Cycle toggles 0/1 on each such verdict,
	/// even when the banner is busy and nothing is shown.
	/// </summary>
	private void verdicte_hit()
	{
		int num = 0;
		if (GameController.Hit_Nb >= 5)
		{
			num = 1;
		}
		if (GameController.Hit_Nb >= 6)
		{
			num = 2;
		}
		if (GameController.Hit_Nb >= 7)
		{
			num = 3;
		}
		if (GameController.Hit_Nb >= 8)
		{
			num = 4 + GameController.Hit_Bonus_Cycle;
			GameController.Hit_Bonus_Cycle++;
			if (GameController.Hit_Bonus_Cycle == 2)
			{
				GameController.Hit_Bonus_Cycle = 0;
			}
		}
		// A new comment starts only when no banner is running.
		if (GameController.Commentaire_Flag == 0 && num != 0)
		{
			GameController.Commentaire_Flag = 1;
			if (num != 5)
			{
				// Tiers 1 to 4 map to sprites 27 to 30. Tier 5 skips one and uses 32, not 31.
				GameController.Commentaire_Phrase = 27 + num - 1;
			}
			else
			{
				GameController.Commentaire_Phrase = 27 + num - 1 + 1;
			}
			GameController.Commentaire_Cpt = 0;
			switch (num)
			{
			case 1:
				GameController.PlayComment(this.SOUND_good);
				return;
			case 2:
				GameController.PlayComment(this.SOUND_fantastic);
				return;
			case 3:
				GameController.PlayComment(this.SOUND_awesome);
				return;
			case 4:
				GameController.PlayComment(this.SOUND_terrific);
				return;
			case 5:
				GameController.PlayComment(this.SOUND_rockin);
				return;
			default:
				return;
			}
		}
	}

	/// <summary>
	/// Draws label sprite 50 at x and the count sprite 200 units to the right: Hit_Nb 1 to 9
	/// selects sprites 51 to 59.
	/// </summary>
	private void affiche_info_hit(float x, float y)
	{
		Vector3 pos;
		pos.x = x;
		pos.y = y;
		pos.z = 1f;
		GameController.SpriteOverlay.Insert2DSprite(pos, 50);
		pos.x += 200f;
		GameController.SpriteOverlay.Insert2DSprite(pos, 51 + (int)(GameController.Hit_Nb - 1));
	}

	private void gere_hit_bonus()
	{
		float y = 232f;
		// States: 1 waits unseen, 2 slides in, 3 shakes, 4 holds, 5 slides out and scores, 6
		// slides out without scoring.
		switch (GameController.Hit_Flag)
		{
		case 1:
			// State 1 draws nothing. It returns to idle once Hit_Cpt reads 30, and this method
			// does not itself advance Hit_Cpt in this state.
			if (GameController.Hit_Cpt == 30)
			{
				GameController.Hit_Flag = 0;
				GameController.Hit_Cpt = 0;
				break;
			}
			break;
		case 2:
			// Two drawn steps: x=-113 at Hit_Cpt 0, then x=-49 at 64. At 128 the panel passes to
			// state 4, which draws it at 15, i.e. -113+128.
			this.affiche_info_hit((float)(-113 + GameController.Hit_Cpt), y);
			GameController.Hit_Cpt += 64;
			if (GameController.Hit_Cpt == 128)
			{
				GameController.Hit_Flag = 4;
				GameController.Hit_Cpt = 0;
				return;
			}
			break;
		case 3:
			// The vertical offset flips sign on alternate VblCounter_Display values and shrinks by
			// 2 per call: 16, 14, and so on down to 2. That is eight calls before the hold state.
			if ((GameController.VblCounter_Display & 1) != 0)
			{
				y += (float)(16 - GameController.Hit_Cpt);
			}
			else
			{
				y -= (float)(16 - GameController.Hit_Cpt);
			}
			this.affiche_info_hit(15f, y);
			GameController.Hit_Cpt += 2;
			if (GameController.Hit_Cpt == 16)
			{
				GameController.Hit_Flag = 4;
				GameController.Hit_Cpt = 0;
				return;
			}
			break;
		case 4:
			this.affiche_info_hit(15f, y);
			GameController.Hit_Cpt += 2;
			// The hold lasts 15 calls (Hit_Cpt 0 to 30 in steps of 2). Then the slide-out starts
			// from 128, drawing at x=15 and then x=-49.
			if (GameController.Hit_Cpt == 30)
			{
				GameController.Hit_Flag = 5;
				GameController.Hit_Cpt = 128;
				// Hit_Bonus is cleared only if the previous floating bonus has finished. Otherwise
				// the new amount is added to the one still on screen, and the countdown is not
				// restarted.
				if (GameController.Hit_Bonus_Cpt == 0)
				{
					GameController.Hit_Bonus = 0;
				}
				// The bonus grows with the count: 2 hits give 100, up to 9 hits giving 2900, each
				// passed through CompenseScore. A single hit adds nothing.
				if (GameController.Hit_Nb == 2)
				{
					GameController.Hit_Bonus += GameController.CompenseScore(100);
				}
				if (GameController.Hit_Nb == 3)
				{
					GameController.Hit_Bonus += GameController.CompenseScore(200);
				}
				if (GameController.Hit_Nb == 4)
				{
					GameController.Hit_Bonus += GameController.CompenseScore(400);
				}
				if (GameController.Hit_Nb == 5)
				{
					GameController.Hit_Bonus += GameController.CompenseScore(700);
				}
				if (GameController.Hit_Nb == 6)
				{
					GameController.Hit_Bonus += GameController.CompenseScore(1100);
				}
				if (GameController.Hit_Nb == 7)
				{
					GameController.Hit_Bonus += GameController.CompenseScore(1600);
				}
				if (GameController.Hit_Nb == 8)
				{
					GameController.Hit_Bonus += GameController.CompenseScore(2200);
				}
				if (GameController.Hit_Nb == 9)
				{
					GameController.Hit_Bonus += GameController.CompenseScore(2900);
				}
				if (GameController.Hit_Bonus_Cpt == 0)
				{
					GameController.Hit_Bonus_Cpt = 68;
					return;
				}
			}
			break;
		case 5:
			this.affiche_info_hit((float)(-113 + GameController.Hit_Cpt), y);
			GameController.Hit_Cpt -= 64;
			if (GameController.Hit_Cpt == 0)
			{
				GameController.Hit_Flag = 0;
				GameController.Hit_Cpt = 0;
				// The comment verdict is given only on this scoring exit, not on the reset exit of
				// state 6.
				this.verdicte_hit();
				return;
			}
			break;
		case 6:
			this.affiche_info_hit((float)(-113 + GameController.Hit_Cpt), y);
			GameController.Hit_Cpt -= 64;
			if (GameController.Hit_Cpt == 0)
			{
				GameController.Hit_Flag = 0;
				GameController.Hit_Cpt = 0;
				return;
			}
			break;
		default:
			return;
		}
	}

	private void affiche_onscreen_hit_bonus()
	{
		int[] array = new int[10];
		int num = 0;
		// Hit_Bonus_Cpt drops by 2 per call from 68, so the amount is credited exactly once, when
		// it reaches 8. It is credited with Add_Score_Compensed because CompenseScore has already
		// been applied.
		GameController.Hit_Bonus_Cpt -= 2;
		if (GameController.Hit_Bonus_Cpt == 8)
		{
			GameController.Add_Score_Compensed(GameController.Hit_Bonus);
		}
		// Alpha fades linearly with the countdown: 68 is opaque, 34 is half.
		float a = (float)GameController.Hit_Bonus_Cpt / 68f;
		a = Mathf.Clamp(a, 0f, 1f);
		int num2 = GameController.Hit_Bonus;
		// Sprite 60 leads, followed by digit sprites 61 to 70 for 0 to 9, without leading zeros.
		// One prefix plus up to seven digits fits the 10 slots.
		array[num++] = 60;
		int num3 = num2 / 1000000;
		bool flag = false;
		if (num3 != 0)
		{
			array[num++] = 61 + num3;
			num2 -= num3 * 1000000;
			flag = true;
		}
		num3 = num2 / 100000;
		if (num3 != 0 || flag)
		{
			array[num++] = 61 + num3;
			num2 -= num3 * 100000;
			flag = true;
		}
		num3 = num2 / 10000;
		if (num3 != 0 || flag)
		{
			array[num++] = 61 + num3;
			num2 -= num3 * 10000;
			flag = true;
		}
		num3 = num2 / 1000;
		if (num3 != 0 || flag)
		{
			array[num++] = 61 + num3;
			num2 -= num3 * 1000;
			flag = true;
		}
		num3 = num2 / 100;
		if (num3 != 0 || flag)
		{
			array[num++] = 61 + num3;
			num2 -= num3 * 100;
			flag = true;
		}
		num3 = num2 / 10;
		if (num3 != 0 || flag)
		{
			array[num++] = 61 + num3;
			num2 -= num3 * 10;
			flag = true;
		}
		array[num++] = 61 + num2;
		Vector3 pos;
		// Centres the string on x=1100 at 48 units per sprite. Example: 1600 gives 60,62,67,61,61,
		// which is five sprites starting at x=980.
		pos.x = 1100f - 48f * (float)num * 0.5f;
		// The text moves toward y=60 as the countdown falls.
		pos.y = 60f + (float)GameController.Hit_Bonus_Cpt;
		pos.z = 0f;
		Color col;
		col.r = 0f;
		col.g = 1f;
		col.b = 0f;
		col.a = a;
		for (int i = 0; i < num; i++)
		{
			GameController.SpriteOverlay.Insert2DSprite(pos, col, array[i]);
			pos.x += 48f;
		}
	}

	private void gere_commentaire_bonus()
	{
		float y = 244f;
		// Banner timing: state 1 draws at -113 and -49. State 2 holds at x=15 for 20 calls (0 to
		// 40 by 2). State 3 draws at 15 and -49, then returns to idle so verdicte_hit can start
		// another.
		switch (GameController.Commentaire_Flag)
		{
		case 1:
		{
			Vector3 pos;
			pos.y = y;
			pos.x = (float)(-113 + GameController.Commentaire_Cpt);
			pos.z = 1f;
			GameController.SpriteOverlay.Insert2DSprite(pos, GameController.Commentaire_Phrase);
			GameController.Commentaire_Cpt += 64;
			if (GameController.Commentaire_Cpt == 128)
			{
				GameController.Commentaire_Flag = 2;
				GameController.Commentaire_Cpt = 0;
				return;
			}
			break;
		}
		case 2:
		{
			Vector3 pos2;
			pos2.y = y;
			pos2.x = 15f;
			pos2.z = 1f;
			GameController.SpriteOverlay.Insert2DSprite(pos2, GameController.Commentaire_Phrase);
			GameController.Commentaire_Cpt += 2;
			if (GameController.Commentaire_Cpt == 40)
			{
				GameController.Commentaire_Flag = 3;
				GameController.Commentaire_Cpt = 128;
				return;
			}
			break;
		}
		case 3:
		{
			Vector3 pos3;
			pos3.y = y;
			pos3.x = (float)(-113 + GameController.Commentaire_Cpt);
			pos3.z = 1f;
			GameController.SpriteOverlay.Insert2DSprite(pos3, GameController.Commentaire_Phrase);
			GameController.Commentaire_Cpt -= 64;
			if (GameController.Commentaire_Cpt == 0)
			{
				GameController.Commentaire_Flag = 0;
				GameController.Commentaire_Cpt = 0;
				break;
			}
			break;
		}
		default:
			return;
		}
	}

	/// <summary>
	/// Draws a horizontal gauge 16 high. Vertices 2 and 3 are on the y edge, and 0 and 1 are on
	/// y+16. The y-edge corner sits 8 further right, which slants the right end. First comes a
	/// faint quarter-alpha track max wide, then, if nb&gt;0, a fill nb wide with a grey highlight
	/// strip.
	/// </summary>
	private void affiche_barre(int nb, int max, float x, float y, float r, float g, float b)
	{
		Vector3[] array = new Vector3[4];
		Color[] array2 = new Color[4];
		array[2].x = x;
		array[2].y = y;
		array[2].z = 0f;
		array[3].x = x + (float)max + 8f;
		array[3].y = y;
		array[3].z = 0f;
		array[0].x = x;
		array[0].y = y + 16f;
		array[0].z = 0f;
		array[1].x = x + (float)max;
		array[1].y = y + 16f;
		array[1].z = 0f;
		array2[0].r = r * 1f;
		array2[0].g = g * 1f;
		array2[0].b = b * 1f;
		array2[0].a = 0.25f;
		array2[1] = array2[0];
		array2[2] = array2[0];
		array2[3] = array2[0];
		GameController.SpriteOverlay.SetRenderingParametersIndex(4);
		GameController.SpriteOverlay.Insert2DBox(array, array2);
		Color color;
		color.a = 0.5f;
		// Doubles the strongest channel for the fill's corner colour. On a tie the last branch is
		// taken: r=g=1, b=0 doubles blue, which stays 0.
		if (r > g && r > b)
		{
			color.r = r * 2f;
			color.g = g;
			color.b = b;
		}
		else if (g > r && g > b)
		{
			color.r = r;
			color.g = g * 2f;
			color.b = b;
		}
		else
		{
			color.r = r;
			color.g = g;
			color.b = b * 2f;
		}
		if (nb > 0)
		{
			array[2].x = x;
			array[2].y = y;
			array[2].z = 0f;
			array[3].x = x + (float)nb + 8f;
			array[3].y = y;
			array[3].z = 0f;
			array[0].x = x;
			array[0].y = y + 16f;
			array[0].z = 0f;
			array[1].x = x + (float)nb;
			array[1].y = y + 16f;
			array[1].z = 0f;
			array2[2] = color;
			array2[3].r = r;
			array2[3].g = g;
			array2[3].b = b;
			array2[3].a = 1f;
			// The corners on the y+16 edge use 30% of the colour, giving a vertical shade.
			array2[0].r = r * 0.3f;
			array2[0].g = g * 0.3f;
			array2[0].b = b * 0.3f;
			array2[0].a = 1f;
			array2[1].r = r * 0.3f;
			array2[1].g = g * 0.3f;
			array2[1].b = b * 0.3f;
			array2[1].a = 1f;
			GameController.SpriteOverlay.SetRenderingParametersIndex(4);
			GameController.SpriteOverlay.Insert2DBox(array, array2);
			// The highlight strip is drawn with rendering parameters 8, inset 4 units from the y
			// edge and 4 high.
			GameController.SpriteOverlay.SetRenderingParametersIndex(8);
			array[2].x = x;
			array[2].y = y + 4f;
			array[2].z = 0f;
			array[3].x = x + (float)nb + 8f - 4f;
			array[3].y = y + 4f;
			array[3].z = 0f;
			array[0].x = x;
			array[0].y = y + 4f + 4f;
			array[0].z = 0f;
			array[1].x = x + (float)nb - 4f;
			array[1].y = y + 4f + 4f;
			array[1].z = 0f;
			array2[2] = new Color(0.5f, 0.5f, 0.5f, 1f);
			array2[3] = new Color(0.1f, 0.1f, 0.1f, 1f);
			array2[0] = new Color(0.2f, 0.2f, 0.2f, 1f);
			array2[1] = new Color(0f, 0f, 0f, 1f);
			GameController.SpriteOverlay.Insert2DBox(array, array2);
		}
	}

	/// <summary>
	/// Draws a vertical boss gauge: x is its centre, y its y+totaly edge, tx its width. l is the
	/// filled fraction of the height inside a 4-unit border, for example 0.5 of 192 is 96.
	/// </summary>
	private void affiche_boss_barre(float x, float y, float tx, float totaly, float l)
	{
		Vector3[] array = new Vector3[4];
		Color[] array2 = new Color[4];
		y -= totaly;
		x -= tx * 0.5f;
		array[2].x = x;
		array[2].y = y;
		array[2].z = 0f;
		array[3].x = x + tx;
		array[3].y = y;
		array[3].z = 0f;
		array[0].x = x;
		array[0].y = y + totaly;
		array[0].z = 0f;
		array[1].x = x + tx;
		array[1].y = y + totaly;
		array[1].z = 0f;
		array2[0] = (array2[1] = (array2[2] = (array2[3] = new Color(0f, 0f, 0f, 0.5f))));
		GameController.SpriteOverlay.SetRenderingParametersIndex(4);
		GameController.SpriteOverlay.Insert2DBox(array, array2);
		tx -= 8f;
		totaly -= 8f;
		x += 4f;
		y += 4f;
		l *= totaly;
		// A nonzero fill is drawn at least 2 high so it stays visible. Example: totaly=208 with
		// l=0.005 gives 1, raised to 2, leaving 198 empty.
		if (l > 0f && l < 2f)
		{
			l = 2f;
		}
		// The empty part is drawn first on the lower-y side, and the fill is placed just after it.
		float num = totaly - l;
		if (num > 0f)
		{
			array[2].x = x;
			array[2].y = y;
			array[2].z = 0f;
			array[3].x = x + tx;
			array[3].y = y;
			array[3].z = 0f;
			array[0].x = x;
			array[0].y = y + num;
			array[0].z = 0f;
			array[1].x = x + tx;
			array[1].y = y + num;
			array[1].z = 0f;
			array2[0] = (array2[1] = (array2[2] = (array2[3] = new Color(0f, 0f, 0f, 0.5f))));
			GameController.SpriteOverlay.Insert2DBox(array, array2);
			y += num;
		}
		if (l > 0f)
		{
			array[2].x = x;
			array[2].y = y;
			array[2].z = 0f;
			array[3].x = x + tx;
			array[3].y = y;
			array[3].z = 0f;
			array[0].x = x;
			array[0].y = y + l;
			array[0].z = 0f;
			array[1].x = x + tx;
			array[1].y = y + l;
			array[1].z = 0f;
			float alpha;
			float green;
			// While BossEnergieDisplayImpact is positive, the fill turns opaque white on even
			// VblCounter_Display values, giving a flash.
			if (GameController.BossEnergieDisplayImpact > 0 && (GameController.VblCounter_Display & 1) == 0)
			{
				alpha = 1f;
				green = 1f;
			}
			else
			{
				alpha = 0.8f;
				green = 0f;
			}
			array2[2] = (array2[3] = new Color(1f, green, 1f, alpha));
			array2[0] = (array2[1] = new Color(green, green, 1f, alpha));
			GameController.SpriteOverlay.Insert2DBox(array, array2);
		}
	}

	/// <summary>
	/// Draws one opaque black band 96 high, spanning x -16 to 1280 from y downward in increasing y.
	/// </summary>
	private void affiche_cinema(float y)
	{
		Vector3[] array = new Vector3[4];
		Color[] array2 = new Color[4];
		array[2].x = -16f;
		array[2].y = y;
		array[2].z = 0f;
		array[3].x = 1280f;
		array[3].y = y;
		array[3].z = 0f;
		array[0].x = -16f;
		array[0].y = y + 96f;
		array[0].z = 0f;
		array[1].x = 1280f;
		array[1].y = y + 96f;
		array[1].z = 0f;
		array2[0].r = 0f;
		array2[0].g = 0f;
		array2[0].b = 0f;
		array2[0].a = 1f;
		array2[1] = array2[0];
		array2[2] = array2[0];
		array2[3] = array2[0];
		GameController.SpriteOverlay.SetRenderingParametersIndex(4);
		GameController.SpriteOverlay.Insert2DBox(array, array2);
	}

	private void Affiche_BackgroundSuperWeapon()
	{
		Vector3[] array = new Vector3[4];
		Color[] array2 = new Color[4];
		array[2].x = -16f;
		array[2].y = -16f;
		array[2].z = 0f;
		array[3].x = 1280f;
		array[3].y = -16f;
		array[3].z = 0f;
		array[0].x = -16f;
		array[0].y = 816f;
		array[0].z = 0f;
		array[1].x = 1280f;
		array[1].y = 816f;
		array[1].z = 0f;
		float num = (float)UnityEngine.Random.value * 0.1f;
		array2[0].r = 0f;
		array2[0].g = 0.5f;
		array2[0].b = 0.8f;
		array2[0].a = 0.6f;
		array2[1] = array2[0];
		array2[2] = array2[0];
		array2[3] = array2[0];
		GameController.SpriteOverlay.SetRenderingParametersIndex(3);
		GameController.SpriteOverlay.Insert2DBox(array, array2);
		array2[0].r = 0f;
		array2[0].g = 0f;
		array2[0].b = 0f;
		array2[0].a = 0.2f;
		array2[1] = array2[0];
		array2[2] = array2[0];
		array2[3] = array2[0];
		// Different alphas on vertices 0 and 1 give each line a slight left-to-right gradient, 0.1
		// to 0.2.
		array2[0].a = 0.1f;
		array2[1].a = 0.2f;
		int i = 0;
		while (i < 800)
		{
			array[2].x = -16f;
			array[2].y = (float)i;
			array[2].z = 0f;
			array[3].x = 1280f;
			array[3].y = (float)i;
			array[3].z = 0f;
			array[0].x = -16f;
			array[0].y = (float)(i + 4);
			array[0].z = 0f;
			array[1].x = 1280f;
			array[1].y = (float)(i + 4);
			array[1].z = 0f;
			GameController.SpriteOverlay.Insert2DBox(array, array2);
			i += 10;
		}
		array[2].x = -16f;
		array[2].y = -16f;
		array[2].z = 0f;
		array[3].x = 1280f;
		array[3].y = -16f;
		array[3].z = 0f;
		array[0].x = -16f;
		array[0].y = 80f;
		array[0].z = 0f;
		array[1].x = 1280f;
		array[1].y = 80f;
		array[1].z = 0f;
		array2[0].r = 0f;
		array2[0].g = 0f;
		array2[0].b = 0f;
		array2[0].a = 1f;
		array2[1] = array2[0];
		array2[2] = array2[0];
		array2[3] = array2[0];
		// The top fade is opaque at y=-16 and transparent by y=80.
		array2[0].a = 0f;
		array2[1].a = 0f;
		GameController.SpriteOverlay.SetRenderingParametersIndex(4);
		GameController.SpriteOverlay.Insert2DBox(array, array2);
		array[2].x = -16f;
		array[2].y = 704f;
		array[2].z = 0f;
		array[3].x = 1280f;
		array[3].y = 704f;
		array[3].z = 0f;
		array[0].x = -16f;
		array[0].y = 816f;
		array[0].z = 0f;
		array[1].x = 1280f;
		array[1].y = 816f;
		array[1].z = 0f;
		array2[0].r = 0f;
		array2[0].g = 0f;
		array2[0].b = 0f;
		array2[0].a = 1f;
		array2[1] = array2[0];
		array2[2] = array2[0];
		array2[3] = array2[0];
		// The bottom fade is transparent at y=704 and opaque at y=816.
		array2[2].a = 0f;
		array2[3].a = 0f;
		GameController.SpriteOverlay.Insert2DBox(array, array2);
	}

	/// <summary>
	/// Draws the caption strip only when PresentationSpriteText is 0 or more. The letterbox bands
	/// are always drawn.
	/// </summary>
	private void Affiche_Overlay_Cinema(float tf)
	{
		if (GameController.PresentationSpriteText >= 0)
		{
			Color[] array = new Color[4];
			GameController.SpriteOverlay.SetRenderingParametersIndex(3);
			array[0] = new Color(1f, 0.7f, 0f, 0.8f);
			array[1] = new Color(1f, 0f, 0f, 0f);
			array[2] = new Color(1f, 0f, 0f, 0.8f);
			array[3] = new Color(1f, 0f, 0f, 0f);
			// PresentationSlider moves the 1000-wide strip from x=-1000 at 0 to x=0 at 1; the line
			// and text sprite move with it.
			GameController.SpriteOverlay.Insert2DBox((float)(-1000 + 1000 * GameController.PresentationSlider), 640f, 0f, 1000f, 54f, array);
			array[0] = new Color(1f, 1f, 1f, 1f);
			array[1] = new Color(1f, 0f, 0f, 0f);
			array[2] = new Color(1f, 1f, 1f, 1f);
			array[3] = new Color(1f, 0f, 0f, 0f);
			GameController.SpriteOverlay.Insert2DBox((float)(-1000 + 1000 * GameController.PresentationSlider), 644f, 0f, 1000f, 4f, array);
			GameController.SpriteOverlay.SetRenderingParametersIndex(1);
			// Text sprite 121+PresentationSpriteText sits 20 units in from the strip's left end.
			GameController.SpriteOverlay.Insert2DSprite(new Vector3((float)(-980 + 1000 * GameController.PresentationSlider), 668f, 0f), new Vector3(1.2f, 1.2f, 1f), 121 + GameController.PresentationSpriteText);
		}
		// The two bands cover y -4 to 92 and 708 to 804.
		this.affiche_cinema(-4f);
		this.affiche_cinema(708f);
	}
}
