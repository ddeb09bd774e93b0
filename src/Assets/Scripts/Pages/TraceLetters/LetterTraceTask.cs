/*
 * Builds the table of letter-tracing tasks, one LetterTraceTask per letter, keyed by its
 * lower-case char, with the upper- and lower-case forms each held as an ordered list of
 * LetterPart. Tasks empties a shared static list and then calls Add once per part, passing a
 * character, an image position, a z index and a list of LineLetterPart and CircleLetterPart
 * manipulations. Add finds or creates the task for that letter and appends the part to UpperCase
 * or LowerCase, depending on whether the character equals its lower-cased form. The result holds
 * 26 tasks in the order each letter first appears, 'a' through 'z', and parts keep call order
 * whatever their z index. Each call of Tasks clears and refills the same list instance it returned
 * before.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Pages.TraceLetters
{
    /// <summary>
    /// A letter with its two traceable forms. Instances are created only inside Add, so Letter
    /// holds the invariant lower-cased char passed to Add, and UpperCase and LowerCase start as
    /// empty lists rather than null.
    /// </summary>
    public class LetterTraceTask
    {
        /// <summary>
        /// Shared by every caller. Tasks clears and refills this one instance and returns it, so a
        /// list obtained from an earlier call changes when Tasks runs again.
        /// </summary>
        private static readonly List<LetterTraceTask> AllTasks = new List<LetterTraceTask>();

        /// <summary>
        /// Set once, when Add creates the task; it is the key Add searches on, so two tasks never
        /// share a Letter within one Tasks call.
        /// </summary>
        public char Letter { get; private set; }
        /// <summary>
        /// Parts of the capital form, in the order Add appended them. For example, 'A' ends with
        /// three parts here and 'M' with four.
        /// </summary>
        public List<LetterPart> UpperCase { get; private set; }
        /// <summary>
        /// Parts of the small form, in call order; 'l' ends with one part and 'm' with three.
        /// </summary>
        public List<LetterPart> LowerCase { get; private set; }

        /// <summary>
        /// Gets its result by replaying a fixed sequence of Add calls into the cleared static list.
        /// Each Add either opens a new task or extends an existing one, so the calls for 'A' and
        /// then 'a' fill a single task. The returned list is the static field itself, not a copy.
        /// </summary>
        public static List<LetterTraceTask> Tasks()
        {
            // Without this clear, a second call would find the previous tasks in Add and append
            // every part again, doubling each letter's lists.
            AllTasks.Clear();

            // First call overall, so Add creates the task 'a' here and it becomes the first item
            // of the result. 'A' gets three capital parts, each with one LineLetterPart. Their z
            // indices 1, 0 and 2 go to LetterPart as given, while UpperCase keeps them in this
            // call order.
            Add('A', new Vector2(499.2f, 200) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(632, 1128), new Vector2(998.4f, 377.6f))
            });
            Add('A', new Vector2(1014.4f, 224) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1041.6f, 377.6f), new Vector2(1414.4f, 1128))
            });
            Add('A', new Vector2(728, 921.8f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(888, 980.8f), new Vector2(1160, 980.8f))
            });


            // Finds the task opened by the 'A' calls and starts its LowerCase list: a single
            // CircleLetterPart first, then a second part holding one line.
            Add('a', new Vector2(745.6f, 489.6f) , 1, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1024, 766.4f), 224, 30, 330, true)
            });
            Add('a', new Vector2(1187.2f, 488) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1244.8f, 648), new Vector2(1244.8f, 888))
            });


            // 'B' is not found yet, so this call opens the second task and adds its first capital
            // part.
            Add('B', new Vector2(625.6f, 205) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(686.4f, 368.2f), new Vector2(686.4f, 1150.6f))
            });
            // One LetterPart may carry several manipulations; here a line and then a circle share
            // this part, and their list order is kept as written.
            Add('B', new Vector2(728, 204.8f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(884.8f, 260.8f), new Vector2(1144, 260.8f)),
                new CircleLetterPart(new Vector2(1144, 505.6f), 244.800003f, -90, 90, false)
            });
            // Third 'B' part, with three manipulations: a line, a circle and a line.
            Add('B', new Vector2(723.2f, 694.4f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(884.8f, 752), new Vector2(1184, 752)),
                new CircleLetterPart(new Vector2(1184, 1000), 248, -90, 90, false),
                new LineLetterPart(new Vector2(1184, 1248), new Vector2(884.8f, 1248))
            });


            // 'b' has two small parts, a single line and then a single CircleLetterPart.
            Add('b', new Vector2(745.6f, 206.4f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(803.2f, 209.6f), new Vector2(803.2f, 1150.4f))
            });
            Add('b', new Vector2(744, 758.4f) , 1, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1024, 1038.4f), 220.800003f, -140, 130, false)
            });


            // 'C' has just one capital part, made of one CircleLetterPart; 'c' below likewise has
            // one part.
            Add('C', new Vector2(536, 211.2f) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1091.2f, 766.4f), 494.399994f, 45, 315, true)
            });


            Add('c', new Vector2(779.2f, 488) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1067.2f, 766.4f), 232, 45, 315, true)
            });


            Add('D', new Vector2(526.4f, 212.8f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(587.2f, 217.6f), new Vector2(587.2f, 1156.8f))
            });
            // Second 'D' part holds five manipulations: a line, three CircleLetterPart entries
            // with different centres and radii, then a line.
            Add('D', new Vector2(625.6f, 213.5f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(787.2f, 268.8f), new Vector2(945.6f, 268.8f)),
                new CircleLetterPart(new Vector2(865.6f, 710.4f), 456, 33, 80, false),
                new CircleLetterPart(new Vector2(689.6f, 768), 640, -29, 29, false),
                new CircleLetterPart(new Vector2(865.6f, 824), 456, -80, -30, false),
                new LineLetterPart(new Vector2(945.6f, 1260.8f), new Vector2(787.2f, 1260.8f))
            });


            Add('d', new Vector2(1187.2f, 198.4f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1246.4f, 361.6f), new Vector2(1246.4f, 1140.8f))
            });
            Add('d', new Vector2(745.6f, 750.4f) , 1, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1022.4f, 1027.2f), 220.800003f, 30, 330, true)
            });


            // 'E' gets four capital parts with z indices 3, 0, 1 and 2. This first one passes the
            // same position and line as the first 'F' part, differing only in z index; the two
            // still become separate LetterPart objects in different tasks.
            Add('E', new Vector2(764.8f, 193.6f) , 3, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(825.6f, 361.6f), new Vector2(825.6f, 1142.4f))
            });
            Add('E', new Vector2(867.2f, 195.6f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(865.6f, 254.8f), new Vector2(1163.2f, 254.8f))
            });
            Add('E', new Vector2(867.2f, 691.2f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(865.6f, 750.4f), new Vector2(1027.2f, 750.4f))
            });
            Add('E', new Vector2(867.2f, 1184.8f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(865.6f, 1245.6f), new Vector2(1163.2f, 1245.6f))
            });


            // 'e' adds its circle part before its line part, so the circle sits at LowerCase index
            // 0 even though its z index is 1.
            Add('e', new Vector2(745.6f, 489.6f) , 1, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1022.4f, 768), 225.600006f, 20, 320, true)
            });
            Add('e', new Vector2(852, 662.4f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(931, 720), new Vector2(1108, 720))
            });


            // 'F' repeats the first three 'E' shapes with z indices 2, 0 and 1.
            Add('F', new Vector2(764.8f, 193.6f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(825.6f, 361.6f), new Vector2(825.6f, 1142.4f))
            });
            Add('F', new Vector2(867.2f, 196.6f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(865.6f, 255.8f), new Vector2(1163.2f, 255.8f))
            });
            Add('F', new Vector2(867.2f, 691.2f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(865.6f, 750.4f), new Vector2(1027.2f, 750.4f))
            });


            // Within this 'f' part the CircleLetterPart comes before the LineLetterPart, the
            // reverse of the two-manipulation 'g' and 'J' parts below.
            Add('f', new Vector2(940.8f, 171.2f) , 1, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1110.4f, 336), 113.599998f, 0, 190, true),
                new LineLetterPart(new Vector2(996.8f, 336), new Vector2(996.8f, 1185.6f))
            });
            Add('f', new Vector2(858, 708.8f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(916.8f, 768), new Vector2(1088, 768))
            });


            // 'G' pairs one circle part with one line part; the line's first point has the larger
            // x, so its endpoints are given right to left.
            Add('G', new Vector2(473.6f, 216) , 1, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1027.2f, 768), 494.399994f, 45, 340, true)
            });
            Add('G', new Vector2(980.8f, 835) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1393.6f, 894.2f), new Vector2(1161.8f, 894.2f))
            });


            Add('g', new Vector2(742.4f, 265.6f) , 1, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1022.4f, 545.6f), 219.199997f, 30, 330, true)
            });
            // Second 'g' part is a line followed by a circle whose angle arguments are -180 and 0
            // with false, the same pattern used by 'J' and 'j'.
            Add('g', new Vector2(825.6f, 265.6f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1241.6f, 427.2f), new Vector2(1241.6f, 1009.6f)),
                new CircleLetterPart(new Vector2(1064, 1009.6f), 177.600006f, -180, 0, false)
            });


            // 'H' gets three capital parts with z indices 1, 2 and 0; the crossbar is added last
            // but carries z index 0.
            Add('H', new Vector2(624, 224) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(684.8f, 390.4f), new Vector2(684.8f, 1172.8f))
            });
            Add('H', new Vector2(1302.4f, 224) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1363.2f, 390.4f), new Vector2(1363.2f, 1172.8f))
            });
            Add('H', new Vector2(724.8f, 707.2f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(808, 766.4f), new Vector2(1241.6f, 766.4f))
            });


            Add('h', new Vector2(792, 204.8f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(849.6f, 369.6f), new Vector2(849.6f, 1147.2f))
            });
            // 'h' uses a circle then a line in one part, the same shape as the arched parts of 'm'
            // and 'n' but with radius 172.8 instead of 179.2.
            Add('h', new Vector2(891.2f, 750.4f) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1022.4f, 985.6f), 172.800003f, 0, 135, false),
                new LineLetterPart(new Vector2(1195.2f, 985.6f), new Vector2(1195.2f, 1148.8f))
            });


            // 'I' gets three single-line parts with z indices 1, 0 and 2.
            Add('I', new Vector2(859.2f, 227.2f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(942.4f, 284.8f), new Vector2(1100.8f, 284.8f))
            });
            Add('I', new Vector2(963.2f, 328) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1022.4f, 489.6f), new Vector2(1022.4f, 1033.6f))
            });
            Add('I', new Vector2(859.2f, 1176) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(942.4f, 1235.2f), new Vector2(1100.8f, 1235.2f))
            });


            // 'i' adds its line part before its second part, so the line is at LowerCase index 0.
            Add('i', new Vector2(966.4f, 611.2f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1024, 771.2f), new Vector2(1024, 1004.8f))
            });
            // This part has an empty manipulation list; Add passes it to LetterPart as is, so the
            // part exists with a position and z index but nothing inside it.
            Add('i', new Vector2(932, 350.4f) , 1, new List<Manipulation>());


            // 'J' has a single capital part made of a line and a circle.
            Add('J', new Vector2(715.2f, 212.8f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1273.6f, 380.8f), new Vector2(1273.6f, 1014.4f)),
                new CircleLetterPart(new Vector2(1027.2f, 1014.4f), 246.399994f, -180, 0, false)
            });


            // 'j' mirrors 'i': a part with a line and a circle, then a second part with an empty
            // manipulation list.
            Add('j', new Vector2(787.2f, 405.6f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1203.2f, 405.6f), new Vector2(1203.2f, 1157.6f)),
                new CircleLetterPart(new Vector2(1022.4f, 1157.6f), 180.800003f, -180, 0, false)
            });
            Add('j', new Vector2(1102.8f, 143.2f) , 1, new List<Manipulation>());


            // 'K' gets three capital parts with z indices 2, 0 and 1.
            Add('K', new Vector2(745.6f, 200) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(806.4f, 366.4f), new Vector2(806.4f, 1147.2f))
            });
            Add('K', new Vector2(854.4f, 200) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1272, 310.4f), new Vector2(932.8f, 648))
            });
            Add('K', new Vector2(846, 722.8f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(922.8f, 866.8f), new Vector2(1246, 1188.4f))
            });


            // 'k' gets three small parts with z indices 2, 1 and 0, descending in call order.
            Add('k', new Vector2(851.2f, 208) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(907.2f, 368), new Vector2(907.2f, 1147.2f))
            });
            Add('k', new Vector2(852.8f, 705.6f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1156.8f, 792), new Vector2(1000, 929.6f))
            });
            Add('k', new Vector2(913.6f, 995.2f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1000, 1073.6f), new Vector2(1161.6f, 1282))
            });


            // 'L' adds two capital parts, and the single 'l' call below adds the only small part.
            Add('L', new Vector2(715.2f, 211.2f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(776, 376), new Vector2(776, 1155.2f))
            });
            Add('L', new Vector2(818.8f, 1202) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(810.8f, 1261.2f), new Vector2(1114.8f, 1261.2f))
            });
            Add('l', new Vector2(1004.8f, 432.8f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1062.4f, 377.6f), new Vector2(1062.4f, 1156.8f))
            });


            // 'M' gets four capital parts with z indices 3, 0, 1 and 2; the two diagonal lines are
            // added after both uprights.
            Add('M', new Vector2(425.6f, 184) , 3, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(488, 355.2f), new Vector2(488, 1134.4f))
            });
            Add('M', new Vector2(1492.8f, 184) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1555.2f, 356.8f), new Vector2(1555.2f, 1132.8f))
            });
            Add('M', new Vector2(536, 184) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(568, 371.2f), new Vector2(979.2f, 1212.8f))
            });
            Add('M', new Vector2(1017.6f, 190) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1478.4f, 366), new Vector2(1068.8f, 1209))
            });


            // 'm' gets three small parts with z indices 2, 1 and 0. The last two each hold a
            // circle and a line with the same radius and angle arguments, differing only in
            // position.
            Add('m', new Vector2(608, 467.2f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(665.6f, 628.8f), new Vector2(665.6f, 844.8f))
            });
            Add('m', new Vector2(715.2f, 467.2f) , 1, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(843.2f, 704), 179.199997f, 0, 135, false),
                new LineLetterPart(new Vector2(1022.4f, 704), new Vector2(1022.4f, 865.6f))
            });
            Add('m', new Vector2(1010.8f, 467.2f) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1190, 704), 179.199997f, 0, 135, false),
                new LineLetterPart(new Vector2(1369.2f, 704), new Vector2(1369.2f, 865.6f))
            });


            // 'N' adds both uprights first, with z indices 0 and 2, and then the diagonal with z
            // index 1.
            Add('N', new Vector2(564.8f, 203.2f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(625.6f, 377.6f), new Vector2(625.6f, 1155.2f))
            });
            Add('N', new Vector2(1363.2f, 203.2f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1424, 377.6f), new Vector2(1424, 1155.2f))
            });
            Add('N', new Vector2(661.6f, 203.2f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(688.8f, 347.2f), new Vector2(1330.4f, 1217.6f))
            });


            // 'n' has a line part, then a part with a circle and a line that matches one arch of
            // 'm' but at a different position.
            Add('n', new Vector2(784, 489.6f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(841.6f, 667.2f), new Vector2(841.6f, 884.8f))
            });
            Add('n', new Vector2(891.2f, 489.6f) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1017.6f, 726.4f), 179.199997f, 0, 135, false),
                new LineLetterPart(new Vector2(1196.8f, 726.4f), new Vector2(1196.8f, 889.6f))
            });


            // 'O' has one capital part with one CircleLetterPart; 'o' below likewise has one part,
            // with a smaller radius.
            Add('O', new Vector2(467.2f, 211.2f) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1024, 768), 499.200012f, 10, 350, true)
            });


            Add('o', new Vector2(745.6f, 489.6f) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1024, 768), 224, 20, 330, true)
            });


            // 'P' adds its upright with z index 1, then a part with line, circle and line at z
            // index 0.
            Add('P', new Vector2(648, 212.8f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(708.8f, 379.2f), new Vector2(708.8f, 1156.8f))
            });
            Add('P', new Vector2(750.4f, 215) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(912, 270.4f), new Vector2(1163.2f, 270.4f)),
                new CircleLetterPart(new Vector2(1163.2f, 518.4f), 248, -90, 90, false),
                new LineLetterPart(new Vector2(1163.2f, 766.4f), new Vector2(912, 766.4f))
            });


            Add('p', new Vector2(744, 267.2f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(801.6f, 428.8f), new Vector2(801.6f, 1116.8f))
            });
            // Both 'p' parts pass the same image position (744, 267.2) and differ only in z index
            // and manipulations.
            Add('p', new Vector2(744, 267.2f) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1022.4f, 545.6f), 224, -150, 150, false)
            });


            // The first 'Q' part uses exactly the same arguments as the capital 'O' part; it still
            // becomes a separate LetterPart in the 'q' task's UpperCase list.
            Add('Q', new Vector2(467.2f, 211.2f) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1024, 768), 499.200012f, 10, 350, true)
            });
            Add('Q', new Vector2(1187.2f, 942.4f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1275.2f, 1027.2f), new Vector2(1491.2f, 1243.2f))
            });


            Add('q', new Vector2(563.2f, 278.4f) , 1, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(840, 555.2f), 217.600006f, 40, 320, true)
            });
            // Second 'q' part is a line and then a circle whose angle arguments are 180 and 360
            // with true.
            Add('q', new Vector2(1006.4f, 273.6f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1064, 440), new Vector2(1064, 1020.8f)),
                new CircleLetterPart(new Vector2(1243.2f, 1020.8f), 179.199997f, 180, 360, true)
            });


            // 'R' gets three capital parts with z indices 2, 1 and 0.
            Add('R', new Vector2(657.6f, 211.2f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(720, 377.6f), new Vector2(720, 1158.4f))
            });
            // Same three-manipulation shape as the second 'P' part, shifted on x, and the closing
            // line ends at y 764.8 rather than 766.4.
            Add('R', new Vector2(763.2f, 209.2f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(923.2f, 270.4f), new Vector2(1174.4f, 270.4f)),
                new CircleLetterPart(new Vector2(1174.4f, 518.4f), 248, -90, 90, false),
                new LineLetterPart(new Vector2(1174.4f, 766.4f), new Vector2(923.2f, 764.8f))
            });
            Add('R', new Vector2(1011.2f, 809.6f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1116.8f, 854.4f), new Vector2(1388.8f, 1225.6f))
            });


            // 'r' has a line part, then a part holding one circle.
            Add('r', new Vector2(820.8f, 492.8f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(878.4f, 654.4f), new Vector2(878.4f, 884.8f))
            });
            Add('r', new Vector2(928, 492.8f) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1054.4f, 729.6f), 184, 0, 135, false)
            });


            // 'S' is one capital part made of six CircleLetterPart manipulations in sequence: the
            // first three pass true and the last three pass false.
            Add('S', new Vector2(632, 212.8f) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1054.4f, 776), 520, 66, 124, true),
                new CircleLetterPart(new Vector2(904, 524.8f), 224, 123, 245, true),
                new CircleLetterPart(new Vector2(1003.2f, 344), 432, 240, 271, true),
                new CircleLetterPart(new Vector2(1024, 1195.2f), 432, -297, -265, false),
                new CircleLetterPart(new Vector2(1126.4f, 1017.6f), 224, -67, 67, false),
                new CircleLetterPart(new Vector2(990.4f, 756.8f), 520, -112, -62, false)
            });


            // 's' is one small part with five manipulations: two circles, a line, a circle and a
            // line.
            Add('s', new Vector2(820.8f, 488) , 0, new List<Manipulation>
            {
                new CircleLetterPart(new Vector2(1041.6f, 848), 304, 82, 110, true),
                new CircleLetterPart(new Vector2(980.8f, 652.8f), 99.199997f, 107, 256, true),
                new LineLetterPart(new Vector2(950.4f, 747.2f), new Vector2(1105.6f, 792)),
                new CircleLetterPart(new Vector2(1065.6f, 888), 99.199997f, -96, 75, false),
                new LineLetterPart(new Vector2(1051.2f, 984), new Vector2(931.2f, 976))
            });


            // 'T' adds its top bar first with z index 0, then its upright with z index 1.
            Add('T', new Vector2(627.2f, 220.8f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(788.8f, 280), new Vector2(1259.2f, 280))
            });
            Add('T', new Vector2(960, 320) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1022.4f, 481.6f), new Vector2(1022.4f, 1152))
            });


            // 't' adds its upright first with z index 1, then its crossbar with z index 0, the
            // reverse of 'T'.
            Add('t', new Vector2(966.4f, 212.8f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1025.6f, 376), new Vector2(1025.6f, 1156.8f))
            });
            Add('t', new Vector2(792, 504) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(873.6f, 558.4f), new Vector2(1171.2f, 558.4f))
            });


            // 'U' is one capital part with three manipulations: a line, a circle, then a line
            // whose points go from larger y to smaller y.
            Add('U', new Vector2(593.6f, 212.8f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(652.8f, 340.8f), new Vector2(652.8f, 924.8f)),
                new CircleLetterPart(new Vector2(1024, 892.8f), 371.200012f, 180, 350, true),
                new LineLetterPart(new Vector2(1395.2f, 976), new Vector2(1395.2f, 372.8f))
            });


            // 'u' has a part with a line and a circle, then a single-line part with z index 1.
            Add('u', new Vector2(785.6f, 486.4f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(843.2f, 667.2f), new Vector2(843.2f, 814.4f)),
                new CircleLetterPart(new Vector2(1022.4f, 814.4f), 179.199997f, 180, 315, true)
            });
            Add('u', new Vector2(1145.6f, 484.8f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1201.6f, 667.2f), new Vector2(1201.6f, 886.4f))
            });


            // 'V' and 'v' each get two single-line parts with z indices 0 and 1.
            Add('V', new Vector2(545.6f, 196.8f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(620.8f, 265.6f), new Vector2(998.4f, 1240))
            });
            Add('V', new Vector2(1001, 203.2f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1025, 1240), new Vector2(1389.8f, 265.6f))
            });


            Add('v', new Vector2(688, 452.8f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(772.8f, 545.6f), new Vector2(1004.8f, 996.8f))
            });
            Add('v', new Vector2(956.8f, 452.8f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1041.6f, 1004.8f), new Vector2(1268.8f, 553.6f))
            });


            // 'W' gets four single-line parts with z indices ascending from 0 to 3 in call order.
            Add('W', new Vector2(409.6f, 182.4f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(489.6f, 284.8f), new Vector2(736, 1243.2f))
            });
            Add('W', new Vector2(737.4f, 208) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(759.8f, 1246.4f), new Vector2(993.4f, 286.4f))
            });
            Add('W', new Vector2(941.6f, 201.6f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1018.4f, 286.4f), new Vector2(1263.2f, 1254.4f))
            });
            Add('W', new Vector2(1274.6f, 188.8f) , 3, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1297, 1254.4f), new Vector2(1540.2f, 273.6f))
            });


            // 'w' gets four single-line parts with z indices descending from 3 to 0 in call order.
            Add('w', new Vector2(622.4f, 462.4f) , 3, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(702.4f, 561.6f), new Vector2(832, 985.6f))
            });
            Add('w', new Vector2(832, 488.4f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(857, 995.6f), new Vector2(988.2f, 576.4f))
            });
            Add('w', new Vector2(1006.4f, 486.4f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1038.2f, 571.2f), new Vector2(1171, 993.6f))
            });
            Add('w', new Vector2(1180.8f, 470.4f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1221, 988.8f), new Vector2(1355.4f, 558.4f))
            });


            // 'X' adds two crossing lines with z indices 1 and 0.
            Add('X', new Vector2(572.8f, 188.8f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(662.4f, 281.6f), new Vector2(1369.6f, 1233.6f))
            });
            Add('X', new Vector2(574.4f, 188.8f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1364.4f, 292.8f), new Vector2(665.2f, 1236.8f))
            });


            // 'x' adds two crossing lines with z indices 1 and 0, in the same order as 'X'.
            Add('x', new Vector2(710.4f, 441.6f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(806.4f, 536), new Vector2(1254.4f, 992))
            });
            Add('x', new Vector2(692.8f, 446.4f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1251, 536), new Vector2(788.6f, 985.6f))
            });


            // 'Y' gets three single-line parts with z indices 1, 0 and 2.
            Add('Y', new Vector2(579.2f, 217.6f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(676.8f, 316.8f), new Vector2(992, 736))
            });
            Add('Y', new Vector2(946.8f, 214.4f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1352.8f, 312), new Vector2(1044.4f, 729.6f))
            });
            Add('Y', new Vector2(956.6f, 727.6f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1017.4f, 796.4f), new Vector2(1017.4f, 1242.8f))
            });


            // 'y' gets two single-line parts with z indices 0 and 1.
            Add('y', new Vector2(692.8f, 243.2f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(780.8f, 340.8f), new Vector2(985.6f, 742.4f))
            });
            Add('y', new Vector2(748.8f, 243.2f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1260.8f, 350.4f), new Vector2(836.8f, 1196.8f))
            });


            // 'Z' gets three single-line parts with z indices 2, 1 and 0.
            Add('Z', new Vector2(603.2f, 275.2f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(737.6f, 332.8f), new Vector2(1363.2f, 332.8f))
            });
            Add('Z', new Vector2(580.8f, 280) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1291.2f, 427.2f), new Vector2(736, 1160))
            });
            Add('Z', new Vector2(721.4f, 1154) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(841.4f, 1213.2f), new Vector2(1324.6f, 1213.2f))
            });



            // 'z' gets three single-line parts with z indices 2, 1 and 0. This is the last letter
            // to open a task, so 'z' is the 26th item of the result.
            Add('z', new Vector2(737.6f, 598.4f) , 2, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(825.6f, 651.2f), new Vector2(1092.8f, 651.2f))
            });
            Add('z', new Vector2(766.4f, 601.6f) , 1, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1052.8f, 731.2f), new Vector2(902.4f, 952))
            });
            Add('z', new Vector2(900, 936.5f) , 0, new List<Manipulation>
            {
                new LineLetterPart(new Vector2(1021.6f, 993.5f), new Vector2(1188, 993.5f))
            });

            // Returns the static field itself, so callers share it and a later call clears and
            // refills it.
            return AllTasks;
        }

        /// <summary>
        /// Appends one part to the task for the given letter, creating that task on first use. For
        /// example, Add('A', ...) lower-cases to 'a', finds no task, creates one with Letter 'a'
        /// and appends to UpperCase because 'A' differs from 'a'. A later Add('a', ...) finds that
        /// task and appends to LowerCase.
        /// </summary>
        private static void Add(char letter, Vector2 imagePosition, int zIndex, List<Manipulation> manipulations)
        {
            // The lower-cased char is the task key, so 'A' and 'a' share one task; the invariant
            // culture keeps 'I' and 'i' together on a Turkish device too.
            var lowerCaseLetter = letter.ToString().ToLowerInvariant()[0];
            // Linear search over the tasks created so far; that is at most 26 entries during
            // Tasks.
            var task = AllTasks.FirstOrDefault(t => t.Letter.Equals(lowerCaseLetter));
            // Only the first call for each letter gets here, so the result holds one task per
            // letter in first-seen order.
            if(task == null)
            {
                // Both lists are created empty here, so a letter added in only one case still has
                // a non-null, empty list for the other.
                task = new LetterTraceTask
                {
                    Letter = lowerCaseLetter,
                    UpperCase = new List<LetterPart>(),
                    LowerCase = new List<LetterPart>()
                };
                // Appending here fixes the task's position in the result at the moment its first
                // part is added.
                AllTasks.Add(task);
            }

            // A char equal to its own lower-case form goes to LowerCase. That includes chars with
            // no case, such as a digit, because lower-casing leaves them unchanged.
            List<LetterPart> list = letter.Equals(lowerCaseLetter) ? task.LowerCase : task.UpperCase;
            // The manipulation list is passed straight through, including the empty lists used for
            // the second 'i' and 'j' parts.
            var letterPart = new LetterPart(imagePosition, zIndex, manipulations);
            // Appending keeps call order; the z index stays inside the LetterPart and does not
            // affect position in the list.
            list.Add(letterPart);
        }

    }
}
