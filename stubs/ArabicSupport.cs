// Stand-in for the ArabicSupport library: it shapes Arabic letters into their contextual forms
// (Arabic Presentation Forms-B) and puts each line in display order for a left-to-right renderer.
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ArabicSupport {
	public static class ArabicFixer {
		// Forms in Presentation Forms-B of each letter from U+0621 to U+064A, in order from U+FE80:
		// 1 isolated only, 2 isolated and final (joins only the letter before), 4 isolated, final,
		// initial and medial; 0 none.
		const string FormCounts = "122224242444442222444444440000004444444224";

		static int Forms(char c) { return c >= '\u0621' && c <= '\u064A' ? FormCounts[c - '\u0621'] - '0' : 0; }

		public static string Fix(string text) {
			if (!text.Any(c => Forms(c) > 0)) return text;
			return string.Join("\n", text.Split('\n').Select(line => DisplayOrder(Shape(line))));
		}

		static string Shape(string line) {
			var shaped = new StringBuilder();
			for (int i = 0; i < line.Length; i++) {
				int forms = Forms(line[i]);
				if (forms == 0) {
					shaped.Append(line[i]);
					continue;
				}
				int first = 0xFE80 + Enumerable.Range(0, line[i] - '\u0621').Sum(k => FormCounts[k] - '0');
				bool joinsBefore = forms > 1 && i > 0 && Forms(line[i - 1]) == 4;
				bool joinsAfter = forms == 4 && i + 1 < line.Length && Forms(line[i + 1]) > 1;
				int form = joinsBefore ? (joinsAfter ? 3 : 1) : (joinsAfter ? 2 : 0);
				shaped.Append((char)(first + form));
			}
			return shaped.ToString();
		}

		// Right to left, with runs of Latin letters and digits kept left to right.
		static string DisplayOrder(string line) {
			var reversed = new string(line.Reverse().ToArray());
			return Regex.Replace(reversed, "[A-Za-z0-9]+", m => new string(m.Value.Reverse().ToArray()));
		}
	}
}
