using System;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace EvriLio.Logic.Attacher
{
	public class TemplatePasswordBuilder
	{
		private delegate string MacroConverter(TemplatePasswordBuilder builder);

		/// <summary>
		/// Macro keys are all exactly three characters, and Create depends on that fixed length.
		/// </summary>
		private Dictionary<string, MacroConverter> Map = new Dictionary<string, MacroConverter>
		{
			{ "$YY", YY },
			{ "$yy", yy },
			{ "$MM", MM },
			{ "$dd", dd },
			{ "$hh", hh },
			{ "$mm", mm },
			{ "$ss", ss },
			{ "$WW", WW },
			{ "$Ww", Ww },
			{ "$ww", ww },
			{ "$NN", NN },
			{ "$Nn", Nn },
			{ "$nn", nn },
			{ "$RV", RV },
			{ "$rx", rx },

		};

		//============================================================

		private CryptAttachProperty AttachmentProperty;
		private DateTime Time;

		private static readonly RandomNumberGenerator SecureRandom = RandomNumberGenerator.Create();

		public TemplatePasswordBuilder(CryptAttachProperty attachment_property)
		{
			AttachmentProperty = attachment_property;
			// The time is captured once, so every date macro in one pattern, and across all Create
			// calls on this builder, uses the same moment.
			Time = DateTime.Now;
		}

		public GeneratedPassword Create(string pattern)
		{
			string result = "";
			string RV = "";
			if (pattern != null)
			{
				int index = 0;
				while (index < pattern.Length)
				{
					// A '$' too close to the end to start a three-character macro is copied
					// literally, as is any character that is not '$'.
					if ((pattern[index] != '$') || (pattern.Length - 3 < index))
					{
						result += pattern[index++];
					}
					else
					{
						string macro = pattern.Substring(index, 3);
						MacroConverter converter = null;
						try
						{
							// An unknown key throws KeyNotFoundException; catching it turns the
							// '$' into a literal and scanning continues from the next character.
							converter = Map[macro];
						}
						catch
						{
							converter = null;
						}
						if (converter == null)
						{
							result += pattern[index++];
						}
						else
						{
							if (macro == "$RV")
							{
								// RV accumulates across occurrences: a second $RV appends all of
								// the random text generated so far, not just the new part. The
								// accumulated text is also returned separately.
								string converted_rv = converter(this);
								RV += converted_rv;
								result += RV;
							}
							else
							{
								result += converter(this);
							}
							index += 3;
						}
					}
				}
			}
			return new GeneratedPassword(result, RV);
		}

		/*
		■Macros
		$YY:     4 digits of year ( in AD )
		$yy:     2 digits of year ( in AD )
		$MM:     2 digits of month ( 01 - 12 )
		$dd:     2 digits of day ( 01 - 31 )
		$hh:     2 digits of hour ( 00 - 23 )
		$mm:     2 digits of minute ( 00 - 59 )
		$ss:     2 digits of second ( 00 - 59 )
		$WW:     Day of week in upper case
		$Ww:     Day of week with initial uppercase
		$ww:     Day of week in lower case
		$NN:     Month name in upper case
		$Nn:     Month name with initial uppercase
		$nn:     Month name in lower case
		$RV:     Random value specified by maximum / minimum
		$rx:     4 digits of hex number that is calculated at runtime
		*/

		static string[] NAMES = new string[] { "JAN", "FEB", "MAR", "APR", "MAY", "JUN", "JUL", "AUG", "SEP", "OCT", "NOV", "DEC" };
		static string[] Names = new string[] { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
		static string[] names = new string[] { "jan", "feb", "mar", "apr", "may", "jun", "jul", "aug", "sep", "oct", "nov", "dec" };

		static string[] WEEKS = new string[] { "SUN", "MON", "TUE", "WED", "THU", "FRI", "SAT" };
		static string[] Weeks = new string[] { "Sun", "Mon", "Tue", "Wed", "Thu", "Fri", "Sat" };
		static string[] weeks = new string[] { "sun", "mon", "tue", "wed", "thu", "fri", "sat" };

		/// <summary>
		/// 0 以上 max 未満の乱数を暗号論的に生成する
		/// </summary>
		/// <param name="max"></param>
		/// <returns></returns>
		private static int NextSecure(int max)
		{
			if (max <= 0)
			{
				return 0;
			}
			byte[] bytes = new byte[4];
			// Values at or above limit are drawn again to avoid modulo bias. For example, with max
			// 10 the limit is 4294967290, so every remainder from 0 to 9 is equally likely.
			uint limit = uint.MaxValue - (uint.MaxValue % (uint)max);
			uint value;
			do
			{
				// The shared static generator is locked so concurrent builders do not call it at
				// the same time.
				lock (SecureRandom)
				{
					SecureRandom.GetBytes(bytes);
				}
				value = BitConverter.ToUInt32(bytes, 0);
			} while (value >= limit);
			return (int)(value % (uint)max);
		}

		/// <summary>
		/// $YY: 年（西暦、yyyy）を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string YY(TemplatePasswordBuilder builder)
		{
			return string.Format("{0:D4}", builder.Time.Year);
		}

		/// <summary>
		/// $yy: 年（西暦、yy)を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string yy(TemplatePasswordBuilder builder)
		{
			// Only the last two digits are kept: 2024 becomes "24" and 2005 becomes "05".
			return string.Format("{0:D2}", builder.Time.Year % 100);
		}

		/// <summary>
		/// $MM: 月を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string MM(TemplatePasswordBuilder builder)
		{
			return string.Format("{0:D2}", builder.Time.Month);
		}

		/// <summary>
		/// $dd: 日を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string dd(TemplatePasswordBuilder builder)
		{
			return string.Format("{0:D2}", builder.Time.Day);
		}

		/// <summary>
		/// $hh: 時間を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string hh(TemplatePasswordBuilder builder)
		{
			return string.Format("{0:D2}", builder.Time.Hour);
		}

		/// <summary>
		/// $mm: 分を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string mm(TemplatePasswordBuilder builder)
		{
			return string.Format("{0:D2}", builder.Time.Minute);
		}

		/// <summary>
		/// $ss: 秒を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string ss(TemplatePasswordBuilder builder)
		{
			return string.Format("{0:D2}", builder.Time.Second);
		}

		/// <summary>
		/// $WW: 曜日を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string WW(TemplatePasswordBuilder builder)
		{
			// DayOfWeek counts from Sunday = 0, which matches the order of the week-name arrays.
			return WEEKS[(int)builder.Time.DayOfWeek];
		}

		/// <summary>
		/// $Ww: 曜日を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string Ww(TemplatePasswordBuilder builder)
		{
			return Weeks[(int)builder.Time.DayOfWeek];
		}

		/// <summary>
		/// $ww: 曜日を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string ww(TemplatePasswordBuilder builder)
		{
			return weeks[(int)builder.Time.DayOfWeek];
		}

		/// <summary>
		/// $NN: 月名を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string NN(TemplatePasswordBuilder builder)
		{
			return NAMES[builder.Time.Month - 1];
		}

		/// <summary>
		/// $Nn: 月名を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string Nn(TemplatePasswordBuilder builder)
		{
			return Names[builder.Time.Month - 1];
		}

		/// <summary>
		/// $nn: 月名を変換する
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string nn(TemplatePasswordBuilder builder)
		{
			return names[builder.Time.Month - 1];
		}

		/// <summary>
		/// $rx: 乱数16進変換
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string rx(TemplatePasswordBuilder builder)
		{
			// A uniform draw from 0 to 65535, always written as four lowercase hex digits, for
			// example 0x00af becomes "00af".
			return string.Format("{0:x4}", NextSecure(0x10000));
		}

		/// <summary>
		/// $RV: ランダム値生成
		/// </summary>
		/// <param name="builder"></param>
		/// <returns></returns>
		private static string RV(TemplatePasswordBuilder builder)
		{
			string result = "";

			CryptAttachProperty setting = builder.AttachmentProperty;

			// NextSecure excludes its upper bound, so drawing below diff + 1 lets the length range
			// from MinCharacters to MaxCharacters. When Max equals Min, the length is exactly Min.
			int diff = setting.MaxCharacters - setting.MinCharacters;
			int len = NextSecure(diff + 1) + setting.MinCharacters;

			// The characters of the types the settings allow, in the order of UsablePasswordCharacters.
			string usable = (setting.UseDigits ? BizLogic.UsablePasswordDigits : "")
				+ (setting.UseAlphabets ? BizLogic.UsablePasswordAlphabets : "")
				+ (setting.UseSymbols ? BizLogic.UsablePasswordSymbols : "");

			if (setting.NeedMixed == false)
			{
				//使用文字からランダムに選択する
				int set_len = usable.Length;

				for (int i = 0; i < len; i++)
				{
					int p = NextSecure(set_len);
					result += usable[p];
				}
			}
			else
			{
				//記号と数字を一定割合で配置し、残りを英字（英字を使わない場合は使える文字）にする
				bool need_alphabet = setting.UseAlphabets;
				bool need_digit = setting.UseDigits;
				bool need_symbol = setting.UseSymbols;

				int remain_len = len;
				// Symbols and digits take rounded-up shares: with a length of 10, that is 1 symbol
				// (0.8 rounds up) and 2 digits (1.3 rounds up), and the other 7 characters are
				// letters, or any allowed characters when letters are not used.
				int symbol_len = (!need_symbol) ? 0 : (int)(Math.Ceiling(((double)len) * 0.08));
				remain_len -= symbol_len;
				int digit_len = (!need_digit) ? 0 : Math.Min(remain_len, (int)(Math.Ceiling(((double)len) * 0.13)));
				remain_len -= digit_len;

				// The slot map marks each position: 0 for the rest, 1 for a digit, 2 for a symbol.
				string rest = need_alphabet ? BizLogic.UsablePasswordAlphabets : usable;
				List<int> symbol_or_digit_map = new List<int>();
				for (int i = 0; i < len; i++)
				{
					symbol_or_digit_map.Add(0);
				}

				int j;
				for (j = 0; j < symbol_len; j++)
				{
					while (true)
					{
						// Positions are drawn again until a free slot turns up; the digits take no
						// more slots than the symbols leave, so one always does.
						int p = NextSecure(len);
						if (symbol_or_digit_map[p] == 0)
						{
							symbol_or_digit_map[p] = 2;
							break;
						}
					}
				}

				for (j = 0; j < digit_len; j++)
				{
					while (true)
					{
						int p = NextSecure(len);
						if (symbol_or_digit_map[p] == 0)
						{
							symbol_or_digit_map[p] = 1;
							break;
						}
					}
				}
				for (j = 0; j < len; j++)
				{
					char ch;
					if (symbol_or_digit_map[j] == 1)
					{
						//数字から選択する
						int p = NextSecure(BizLogic.UsablePasswordDigits.Length);
						ch = BizLogic.UsablePasswordDigits[p];
					}
					else if (symbol_or_digit_map[j] == 2)
					{
						//記号から選択する
						int p = NextSecure(BizLogic.UsablePasswordSymbols.Length);
						ch = BizLogic.UsablePasswordSymbols[p];
					}
					else
					{
						//英字（または使える文字）から選択する
						int p = NextSecure(rest.Length);
						ch = rest[p];
					}
					result += ch;
				}
			}

			return result;
		}
	}
}
