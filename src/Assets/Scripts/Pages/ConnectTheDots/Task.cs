/*
 * Builds a fixed catalogue of connect-the-dots puzzles, one per group of consecutive letters, and
 * hands it out through Tasks(). Each Task carries a letter range, its name, a sound path, a
 * background color and several point lists: stations, boards, dots, rail placement and an ordered
 * train route. Tasks() creates fresh objects on every call and returns them in alphabetical order,
 * covering 'a' through 'z' with no gaps across the seven entries. Apart from BackgroundColor,
 * every property has a private setter, so only this class can fill in the data. All points lie
 * inside the DefaultSize area.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Pages.ConnectTheDots
{
    /// <summary>
    /// No access modifier is given, so the class is internal to its assembly. Any file that imports
    /// both this namespace and System.Threading.Tasks must qualify the name Task.
    /// </summary>
    class Task
	{
		/// <summary>
		/// These are compile-time constants, so other code that references them gets the literal
		/// strings copied in when it is compiled. Changing a value here only reaches that code once
		/// it is recompiled.
		/// </summary>
		public const string StationPrefix = "station-";
		public const string RailsPrefix = "rails-";
		public const string TrainPrefix = "train-";
		public const string BoardPrefix = "board-";
		public const string BoardSuffixOff = "-off";
		public const string BoardSuffixOn = "-on";

		/// <summary>
		/// Every coordinate in the task data below falls inside this 2048 by 1536 area. The largest
		/// values are x 1942 and y 1027. Vector2 is a struct, so readers get a copy and cannot
		/// change the shared value.
		/// </summary>
		public static readonly Vector2 DefaultSize = new Vector2(2048, 1536);

		/// <summary>
		/// FirstLetter and LastLetter bound the letters in Name, inclusive at both ends. For 'a' to
		/// 'd' that gives 'd' - 'a' + 1 = 4, which matches the four characters of "abcd".
		/// </summary>
		public char FirstLetter { get; private set; }
		public char LastLetter { get; private set; }
		/// <summary>
		/// In every task, Name is the run of letters from FirstLetter to LastLetter, and its length
		/// equals the number of stations and boards.
		/// </summary>
		public string Name { get; private set; }
		/// <summary>
		/// A path string such as "voices/won_badge1". Only three distinct values are used, and
		/// several tasks share them.
		/// </summary>
		public string WhistleSound { get; private set; }

		/// <summary>
		/// Stations and Boards always have the same count in each task: one point per letter of
		/// Name.
		/// </summary>
		public List<Vector2> Stations { get; private set; }
		public List<Vector2> Boards { get; private set; }
		/// <summary>
		/// An ordered list of points. Its length differs per task (between 10 and 25) and does not
		/// follow the letter count.
		/// </summary>
		public List<Vector2> Dots { get; private set; }
		/// <summary>
		/// X is 0 in every task, so only the vertical placement differs between tasks.
		/// </summary>
		public Vector2 RailsPosition { get; private set; }
		/// <summary>
		/// An ordered route. In every task it starts at x 120 and ends either at x 120 or at x
		/// 1928. In each task, the number of entries built with true as the last argument equals
		/// the number of stations.
		/// </summary>
		public List<DotsTrainPosition> TrainPositions { get; private set; }

		/// <summary>
		/// Unlike the other properties, this setter is public, so any caller can change it. The
		/// values are on a 0-255 scale, not the 0-1 scale of Unity's Color, so they cannot be used
		/// as a Color without scaling.
		/// </summary>
		public Vector3 BackgroundColor { get; set; }

        /// <summary>
        /// Every call builds all seven tasks from scratch. Changes a caller makes, for example to
        /// BackgroundColor, therefore never reach objects returned by another call. The result is a
        /// List behind IEnumerable, in letter order from "abcd" to "wxyz".
        /// </summary>
        public static IEnumerable<Task> Tasks()
	    {
		    // The same task variable is reassigned for each puzzle. Each object is added to the
		    // list before the variable moves on, so no task overwrites an earlier one.
		    var tasks = new List<Task>();
			// An object initializer can set the private setters here because the code runs inside
			// the class itself.
			var task = new Task { FirstLetter = 'a', LastLetter = 'd', Name = "abcd", WhistleSound = "voices/won_badge1" };
			// Four stations here, matching the four letters of "abcd".
			task.Stations = new List<Vector2> { new Vector2(171, 865), new Vector2(1158, 921), new Vector2(792, 185), new Vector2(19, 342 ) };
			// Four boards, one per station, paired by count with the Stations list above.
			task.Boards = new List<Vector2> { new Vector2(736, 963), new Vector2(1746, 963), new Vector2(1366, 238), new Vector2(475, 387 ) };
			// Sixteen points. Each dot's y value matches the y of a nearby run of train positions.
			// For example, the first two dots at y 859 line up with the first three train entries
			// at y 859.
			task.Dots = new List<Vector2> { new Vector2(286, 859), new Vector2(690, 859), new Vector2(850, 916), new Vector2(1122, 972),
														new Vector2(1328, 910), new Vector2(1749, 910), new Vector2(1883, 828), new Vector2(1883, 627),
														new Vector2(1654, 483), new Vector2(1426, 569), new Vector2(1288, 795), new Vector2(867, 795),
														new Vector2(750, 708), new Vector2(750, 422), new Vector2(509, 273), new Vector2(280, 273) };
			// The rails row sits at y 1005, below every other point of this task; the lowest of
			// those is the board at y 963.
			task.RailsPosition = new Vector2(0, 1005);
			// Twenty-eight entries. The route starts at (120, 859) and ends back at x 120, at
			// (120, 275). True appears four times as the last argument (at x 467, 1514, 1096 and
			// 275), the same as the station count.
			task.TrainPositions = new List<DotsTrainPosition>
				{
					new DotsTrainPosition(new Vector2(120, 859), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(467, 859), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(704, 859), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(802, 916), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(952, 916), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1046, 974), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1197, 974), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(1299, 910), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1514, 910), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1795, 910), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(1862, 865), TrainAngle.Angle290, false),
					new DotsTrainPosition(new Vector2(1878, 832), TrainAngle.Angle270, false),
					new DotsTrainPosition(new Vector2(1878, 617), TrainAngle.Angle250, false),
					new DotsTrainPosition(new Vector2(1862, 584), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(1706, 484), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(1491, 484), TrainAngle.Angle135, false),
					new DotsTrainPosition(new Vector2(1426, 537), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(1426, 736), TrainAngle.Angle135, false),
					new DotsTrainPosition(new Vector2(1339, 795), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(1096, 795), TrainAngle.Angle180, true),
					new DotsTrainPosition(new Vector2(813, 795), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(770, 763), TrainAngle.Angle250, false),
					new DotsTrainPosition(new Vector2(750, 724), TrainAngle.Angle270, false),
					new DotsTrainPosition(new Vector2(750, 406), TrainAngle.Angle250, false),
					new DotsTrainPosition(new Vector2(734, 374), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(579, 275), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(275, 275), TrainAngle.Angle180, true),
					new DotsTrainPosition(new Vector2(120, 275), TrainAngle.Angle180, false)
				};
			// Written as three 0-255 channel values, like every other task's color.
			task.BackgroundColor = new Vector3(143, 199, 234);
			// Adding before the next assignment keeps this object in the list once the variable
			// points to the next task.
			tasks.Add(task);

			// Letters 'e' to 'g' give three letters, so the lists below hold three stations and
			// three boards.
			task = new Task { FirstLetter = 'e', LastLetter = 'g', Name = "efg", WhistleSound = "voices/won_badge2" };
			// Three stations and, on the next line, three boards, matching the letters of "efg".
			task.Stations = new List<Vector2> { new Vector2(34, 620), new Vector2(805, 275), new Vector2(1349, 824) };
			task.Boards = new List<Vector2> { new Vector2(534, 648), new Vector2(590, 348), new Vector2(1171, 872) };
			// Ten dots, the fewest of any task, shared only with "qrs".
			task.Dots = new List<Vector2> { new Vector2(269, 577), new Vector2(496, 483), new Vector2(494, 336), new Vector2(635, 251),
														new Vector2(960, 251), new Vector2(1274, 249), new Vector2(1414, 350), new Vector2(1414, 710),
														new Vector2(1562, 803), new Vector2(1877, 803) };
			task.RailsPosition = new Vector2(0, 835);
			// Fifteen entries with three marked true, matching the three stations. Unlike "abcd",
			// the route ends at the right side, at (1928, 803).
			task.TrainPositions = new List<DotsTrainPosition>
				{
					new DotsTrainPosition(new Vector2(120, 577), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(317, 577), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(408, 577), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(480, 528), TrainAngle.Angle290, false),
					new DotsTrainPosition(new Vector2(494, 497), TrainAngle.Angle270, false),
					new DotsTrainPosition(new Vector2(494, 316), TrainAngle.Angle290, false),
					new DotsTrainPosition(new Vector2(512, 291), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(590, 251), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1102, 251), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1317, 251), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1413, 304), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(1413, 753), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1485, 803), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1677, 803), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1928, 803), TrainAngle.Angle0, false)
				};
			// Three 0-255 channel values.
			task.BackgroundColor = new Vector3(150, 165, 226);
			tasks.Add(task);

			// Letters 'h' to 'k' give four letters, so the lists hold four stations and four
			// boards.
			task = new Task { FirstLetter = 'h', LastLetter = 'k', Name = "hijk", WhistleSound = "voices/won_badge1" };
			task.Stations = new List<Vector2> { new Vector2(3, 666), new Vector2(669, 837), new Vector2(1334, 497), new Vector2(698, 295) };
			task.Boards = new List<Vector2> { new Vector2(466, 777), new Vector2(1221, 893), new Vector2(1790, 551), new Vector2(523, 329) };
			// Fourteen dots. The last one, (197, 378), lines up with the final train positions at
			// y 378.
			task.Dots = new List<Vector2> { new Vector2(254, 650), new Vector2(515, 649), new Vector2(706, 729), new Vector2(880, 807),
														new Vector2(1150, 807), new Vector2(1286, 725), new Vector2(1288, 557), new Vector2(1418, 484),
														new Vector2(1562, 394), new Vector2(1435, 311), new Vector2(1230, 311), new Vector2(1048, 255),
														new Vector2(590, 255), new Vector2(197, 378) };
			task.RailsPosition = new Vector2(0, 839);
			// Twenty-four entries with four marked true. The route begins at (120, 649) and
			// returns to x 120 at y 378.
			task.TrainPositions = new List<DotsTrainPosition>
				{
					new DotsTrainPosition(new Vector2(120, 649), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(336, 649), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(555, 649), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(819, 807), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(957, 807), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1203, 807), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(1278, 756), TrainAngle.Angle290, false),
					new DotsTrainPosition(new Vector2(1286, 732), TrainAngle.Angle270, false),
					new DotsTrainPosition(new Vector2(1288, 556), TrainAngle.Angle290, false),
					new DotsTrainPosition(new Vector2(1307, 527), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(1384, 484), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1461, 484), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1477, 484), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(1550, 433), TrainAngle.Angle290, false),
					new DotsTrainPosition(new Vector2(1562, 409), TrainAngle.Angle270, false),
					new DotsTrainPosition(new Vector2(1562, 377), TrainAngle.Angle250, false),
					new DotsTrainPosition(new Vector2(1544, 353), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(1466, 311), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(1174, 311), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(1078, 255), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(944, 255), TrainAngle.Angle180, true),
					new DotsTrainPosition(new Vector2(560, 255), TrainAngle.Angle135, false),
					new DotsTrainPosition(new Vector2(350, 378), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(120, 378), TrainAngle.Angle180, false)
				};
			task.BackgroundColor = new Vector3(163, 209, 225);
			tasks.Add(task);

			// The largest group, 'l' to 'p', has five letters, so the lists hold five stations and
			// five boards.
			task = new Task { FirstLetter = 'l', LastLetter = 'p', Name = "lmnop", WhistleSound = "voices/won_badge3" };
			task.Stations = new List<Vector2> { new Vector2(11, 894), new Vector2(405, 288), new Vector2(667, 953), new Vector2(1054, 292), new Vector2(1370, 968) };
			task.Boards = new List<Vector2> { new Vector2(470, 851), new Vector2(173, 304), new Vector2(1118, 924), new Vector2(1512, 524), new Vector2(1808, 1027) };
			// Twenty-five dots, the most of any task, spread over more rows than the other tasks.
			task.Dots = new List<Vector2> { new Vector2(253, 865), new Vector2(430, 788), new Vector2(430, 628), new Vector2(280, 558),
														new Vector2(96, 414), new Vector2(237, 259), new Vector2(523, 259), new Vector2(763, 259),
														new Vector2(934, 369), new Vector2(934, 574), new Vector2(742, 766), new Vector2(885, 878),
														new Vector2(1134, 878), new Vector2(1283, 764), new Vector2(1174, 620), new Vector2(1051, 428),
														new Vector2(1189, 265), new Vector2(1472, 265), new Vector2(1594, 377), new Vector2(1731, 486),
														new Vector2(1856, 614), new Vector2(1626, 769), new Vector2(1419, 864), new Vector2(1571, 945),
														new Vector2(1872, 945) };
			// Rails at y 980. One board, (1808, 1027), lies below this line, unlike in "abcd".
			task.RailsPosition = new Vector2(0, 980);
			// Forty-seven entries with five marked true, matching the five stations. The route
			// ends at (1928, 945) on the right.
			task.TrainPositions = new List<DotsTrainPosition>
				{
					new DotsTrainPosition(new Vector2(120, 865), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(264, 865), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(347, 865), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(416, 816), TrainAngle.Angle290, false),
					new DotsTrainPosition(new Vector2(430, 788), TrainAngle.Angle270, false),
					new DotsTrainPosition(new Vector2(430, 616), TrainAngle.Angle250, false),
					new DotsTrainPosition(new Vector2(408, 587), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(352, 558), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(176, 558), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(112, 513), TrainAngle.Angle250, false),
					new DotsTrainPosition(new Vector2(96, 486), TrainAngle.Angle270, false),
					new DotsTrainPosition(new Vector2(96, 339), TrainAngle.Angle290, false),
					new DotsTrainPosition(new Vector2(115, 307), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(205, 259), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(650, 259), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(782, 259), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(934, 340), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(934, 595), TrainAngle.Angle135, false),
					new DotsTrainPosition(new Vector2(742, 705), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(742, 827), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(816, 878), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(933, 878), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1198, 878), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(1272, 827), TrainAngle.Angle290, false),
					new DotsTrainPosition(new Vector2(1283, 804), TrainAngle.Angle270, false),
					new DotsTrainPosition(new Vector2(1283, 704), TrainAngle.Angle250, false),
					new DotsTrainPosition(new Vector2(1267, 676), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(1072, 573), TrainAngle.Angle250, false),
					new DotsTrainPosition(new Vector2(1051, 531), TrainAngle.Angle270, false),
					new DotsTrainPosition(new Vector2(1051, 339), TrainAngle.Angle290, false),
					new DotsTrainPosition(new Vector2(1064, 305), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(1120, 265), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1315, 265), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1494, 265), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1594, 316), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(1594, 435), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1667, 488), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1757, 488), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1856, 537), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(1856, 697), TrainAngle.Angle135, false),
					new DotsTrainPosition(new Vector2(1750, 769), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(1541, 769), TrainAngle.Angle135, false),
					new DotsTrainPosition(new Vector2(1419, 832), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(1419, 894), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1493, 945), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1602, 945), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1928, 945), TrainAngle.Angle0, false)
				};
			task.BackgroundColor = new Vector3(144, 197, 233);
			tasks.Add(task);

			// From this task on, some coordinates are written as float literals with a fractional
			// part, such as 35.2f. Vector2 stores floats, so these are used as written.
			task = new Task { FirstLetter = 'q', LastLetter = 's', Name = "qrs", WhistleSound = "voices/won_badge2" };
			// Three stations for the three letters of "qrs", with fractional x values kept exactly
			// as float literals.
			task.Stations = new List<Vector2> { new Vector2(35.2f, 320), new Vector2(661.6f, 592), new Vector2(1241.6f, 768) };
			task.Boards = new List<Vector2> { new Vector2(536, 350), new Vector2(432.8f, 868), new Vector2(1776, 819) };
			// Ten dots. Several share x 854.4 or y 273, 571 and 736, and the train entries below
			// use the same values.
			task.Dots = new List<Vector2> { new Vector2(257.6f, 273), new Vector2(496, 273), new Vector2(721.6f, 273), new Vector2(854.4f, 360),
														new Vector2(854.4f, 489), new Vector2(984, 571), new Vector2(1158.4f, 571), new Vector2(1286.4f, 656),
														new Vector2(1446.4f, 736), new Vector2(1788.8f, 736) };
			// The rails row at y 770 lies below the lowest dot and train entry of this task, which
			// are at y 736.
			task.RailsPosition = new Vector2(0, 770);
			// Thirteen entries, the shortest route, with three marked true. It ends on the right
			// at (1928, 736).
			task.TrainPositions = new List<DotsTrainPosition>
				{
					new DotsTrainPosition(new Vector2(120, 273), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(323.2f, 273), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(750.4f, 273), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(854.4f, 324), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(854.4f, 521), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(926.4f, 571), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1019.2f, 571), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1184, 571), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1286.4f, 622), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(1286.4f, 688), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1358.4f, 736), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1508.8f, 736), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1928, 736), TrainAngle.Angle0, false)
				};
			// The darkest background of the set, still given as 0-255 channel values.
			task.BackgroundColor = new Vector3(9, 75, 105);
			tasks.Add(task);

			// Letters 't' to 'v' give three stations and three boards.
			task = new Task { FirstLetter = 't', LastLetter = 'v', Name = "tuv", WhistleSound = "voices/won_badge3" };
			task.Stations = new List<Vector2> { new Vector2(44.8f, 654), new Vector2(1198.4f, 761), new Vector2(854.4f, 286) };
			task.Boards = new List<Vector2> { new Vector2(622.4f, 788), new Vector2(1788.8f, 804), new Vector2(660.8f, 302) };
			// Nineteen dots. The one at (1939.2, 623) is the furthest right, still inside the 2048
			// width of DefaultSize.
			task.Dots = new List<Vector2> { new Vector2(256, 633), new Vector2(451.2f, 633), new Vector2(704, 739), new Vector2(892.8f, 739),
														new Vector2(1108.8f, 795), new Vector2(1358.4f, 729), new Vector2(1577.6f, 729), new Vector2(1804.8f, 729),
														new Vector2(1939.2f, 623), new Vector2(1812.8f, 521), new Vector2(1604.8f, 521), new Vector2(1475.2f, 447),
														new Vector2(1475.2f, 327), new Vector2(1336, 241), new Vector2(1009.6f, 241), new Vector2(667.2f, 241),
														new Vector2(552, 383), new Vector2(393.6f, 495), new Vector2(214.4f, 495) };
			task.RailsPosition = new Vector2(0, 830);
			// Twenty-seven entries with three marked true. The route starts at (120, 633) and ends
			// back at (120, 495).
			task.TrainPositions = new List<DotsTrainPosition>
				{
					new DotsTrainPosition(new Vector2(120, 633), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(321.6f, 633), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(468.8f, 633), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(648, 739), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(907.2f, 739), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1003.2f, 796), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1219.2f, 796), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(1332.8f, 729), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1521.6f, 729), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1857.6f, 729), TrainAngle.Angle315, false),
					new DotsTrainPosition(new Vector2(1924.8f, 683), TrainAngle.Angle290, false),
					new DotsTrainPosition(new Vector2(1939.2f, 655), TrainAngle.Angle270, false),
					new DotsTrainPosition(new Vector2(1939.2f, 590), TrainAngle.Angle250, false),
					new DotsTrainPosition(new Vector2(1920, 561), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(1838.4f, 521), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(1545.6f, 521), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(1489.6f, 481), TrainAngle.Angle250, false),
					new DotsTrainPosition(new Vector2(1475.2f, 451), TrainAngle.Angle270, false),
					new DotsTrainPosition(new Vector2(1475.2f, 313), TrainAngle.Angle250, false),
					new DotsTrainPosition(new Vector2(1456, 281), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(1376, 241), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(1115.2f, 241), TrainAngle.Angle180, true),
					new DotsTrainPosition(new Vector2(656, 241), TrainAngle.Angle135, false),
					new DotsTrainPosition(new Vector2(552, 294), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(552, 438), TrainAngle.Angle135, false),
					new DotsTrainPosition(new Vector2(468.8f, 495), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(120, 495), TrainAngle.Angle180, false)
				};
			// Three 0-255 channel values.
			task.BackgroundColor = new Vector3(94, 28, 111);
			tasks.Add(task);

			// The last group, 'w' to 'z', has four letters and closes the alphabet, so no later
			// task is needed.
			task = new Task { FirstLetter = 'w', LastLetter = 'z', Name = "wxyz", WhistleSound = "voices/won_badge1" };
			task.Stations = new List<Vector2> { new Vector2(14, 267), new Vector2(763, 338), new Vector2(1382, 767), new Vector2(437, 831) };
			task.Boards = new List<Vector2> { new Vector2(549, 339), new Vector2(1232, 387), new Vector2(1146, 875), new Vector2(251, 883) };
			// Eighteen dots. The first one sits at y 247, while the first train entries use y 245,
			// so train and dot heights are close here but not identical.
			task.Dots = new List<Vector2> { new Vector2(267, 247), new Vector2(490, 247), new Vector2(686, 247), new Vector2(861, 304),
														new Vector2(1109, 304), new Vector2(1371, 304), new Vector2(1563, 469), new Vector2(1762, 575),
														new Vector2(1942, 656), new Vector2(1794, 746), new Vector2(1606, 746), new Vector2(1419, 746),
														new Vector2(1218, 807), new Vector2(970, 807), new Vector2(730, 807), new Vector2(538, 751),
														new Vector2(341, 811), new Vector2(150, 811) };
			task.RailsPosition = new Vector2(0, 845);
			// Twenty-two entries with four marked true. The route starts at (120, 245) and ends at
			// (120, 811). The entry at x 1942 is the furthest right of any point in the file.
			task.TrainPositions = new List<DotsTrainPosition>
				{
					new DotsTrainPosition(new Vector2(120, 245), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(294, 245), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(698, 245), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(795, 304), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1011, 304), TrainAngle.Angle0, true),
					new DotsTrainPosition(new Vector2(1378, 304), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1563, 405), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(1563, 523), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1635, 575), TrainAngle.Angle0, false),
					new DotsTrainPosition(new Vector2(1845, 575), TrainAngle.Angle45, false),
					new DotsTrainPosition(new Vector2(1942, 624), TrainAngle.Angle90, false),
					new DotsTrainPosition(new Vector2(1942, 687), TrainAngle.Angle135, false),
					new DotsTrainPosition(new Vector2(1858, 747), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(1648, 747), TrainAngle.Angle180, true),
					new DotsTrainPosition(new Vector2(1392, 747), TrainAngle.Angle135, false),
					new DotsTrainPosition(new Vector2(1285, 807), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(794, 807), TrainAngle.Angle180, true),
					new DotsTrainPosition(new Vector2(667, 807), TrainAngle.Angle225, false),
					new DotsTrainPosition(new Vector2(571, 751), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(499, 751), TrainAngle.Angle135, false),
					new DotsTrainPosition(new Vector2(392, 811), TrainAngle.Angle180, false),
					new DotsTrainPosition(new Vector2(120, 811), TrainAngle.Angle180, false)
				};
			// Three 0-255 channel values.
			task.BackgroundColor = new Vector3(252, 114, 76);
			tasks.Add(task);

			// Always returns the same seven tasks, in alphabetical order.
			return tasks;
		}
	} // Task class
} // namespace
