/*
 * These xUnit tests check how instances are generated, written and read back. Generation draws
 * from the DATA files under the working directory, and a seed argument makes its output
 * repeatable. Tagged text files carry the instance between WriteInstance and ReadInstance. The
 * tests inspect those files line by line and compare the CPU and Product lists on both sides. They
 * also recompute the cost formulas from the DATA files.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace InstanceCreator_v3.Tests
{
    // The tests run in the test output folder, where the build copies DATA/; one of them changes
    // the working directory for a moment, so they stay in one class and run one at a time.
    public class InstanceTests
    {
        /// <summary>
        /// Returns a fresh, unused temp path ending in a slash, because callers append file names
        /// to it by plain string concatenation.
        /// </summary>
        static string NewFolder() => Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()) + "/";

        /// <summary>
        /// Parses the first tab-separated line of a DATA file as integers; later rows are ignored.
        /// </summary>
        static int[] FirstRow(string file) => File.ReadAllLines(file)[0].Split('\t').Select(int.Parse).ToArray();

        [Fact]
        public void ProgramWritesTenInstanceFiles()
        {
            string folder = "D:/YandexDisk/Thesis/CODES/INSTANCES/3_2_5_6/";
            // Runs the program's entry point by reflection with no arguments, then checks the
            // fixed folder it writes to.
            typeof(Program).Assembly.EntryPoint.Invoke(null, new object[] { new string[0] });

            foreach (int seed in new[] { 13, 17, 19, 23, 29, 31, 37, 41, 43, 47 })
                Assert.True(File.Exists(folder + seed + ".txt"));
            // For these arguments the file holds 200 units, 40 products and 36 periods, as its
            // header line states.
            string[] lines = File.ReadAllLines(folder + "13.txt");
            Assert.Single(lines, "p 36 200 40");
            // Each row is the tag, the ID, then the values: 1+1+40 = 42 fields for alphas, and
            // 1+1+36 = 38 for period rows.
            foreach (var (tag, count, length) in new[] { ("a", 200, 42), ("f", 200, 38), ("v", 200, 38), ("d", 40, 38), ("h", 40, 38) })
            {
                var rows = lines.Where(l => l.StartsWith(tag + " ")).ToList();
                Assert.Equal(count, rows.Count);
                Assert.All(rows, r => Assert.Equal(length, r.Split(' ').Length));
            }
        }

        [Fact]
        public void ReadInstanceLoadsWhatWriteInstanceWrote()
        {
            string folder = NewFolder();
            var written = new Instance();
            // With arguments (3, 2, 5, 6), the 36 periods, 200 units and 40 products checked below
            // follow.
            written.CreateInstance(3, 2, 5, 6, 17);
            written.WriteInstance(folder, 17);

            var read = new Instance();
            read.ReadInstance(folder + "17.txt");

            Assert.Equal((36, 200, 40), (read.Periods, read.CpuCount, read.ProductCount));
            Assert.Equal(200, read.CPUs.Count);
            for (int i = 0; i < 200; i++)
            {
                Assert.Equal(written.CPUs[i].ID, read.CPUs[i].ID);
                Assert.Equal(written.CPUs[i].Alphas, read.CPUs[i].Alphas);
                Assert.Equal(written.CPUs[i].FixedCosts, read.CPUs[i].FixedCosts);
                Assert.Equal(written.CPUs[i].VariableCosts, read.CPUs[i].VariableCosts);
            }
            Assert.Equal(40, read.Products.Count);
            for (int i = 0; i < 40; i++)
            {
                Product p = read.Products[i];
                Assert.Equal(written.Products[i].ID, p.ID);
                Assert.Equal(written.Products[i].Demands, p.Demands);
                Assert.Equal(written.Products[i].HoldingCosts, p.HoldingCosts);
                // Cumulative demand at period t is the demand still to come from t onward, so
                // demands {3, 5} give {8, 5}.
                Assert.Equal(Enumerable.Range(0, 36).Select(t => p.Demands.Skip(t).Sum()), p.CumulativeDemand);
            }
        }

        [Fact]
        public void EachUnitMakesTwoToMaxDenProductsWithAlphasOneToFive()
        {
            var instance = new Instance();
            instance.CreateInstance(1, 1, 2, 3, 19);

            // Arguments (1, 1, 2, 3) give 40 units; only the first 20 are checked to make their
            // own-index product.
            Assert.Equal(40, instance.CPUs.Count);
            for (int i = 0; i < 40; i++)
            {
                var made = instance.CPUs[i].Alphas.Where(a => a != 0).ToList();
                Assert.InRange(made.Count, 2, 3);
                Assert.All(made, a => Assert.InRange(a, 1, 5));
                if (i < 20)
                    Assert.NotEqual(0, instance.CPUs[i].Alphas[i]);
            }
        }

        [Fact]
        public void CostsAreTruncatedDiscountedAlphaWeightedTypeCosts()
        {
            // Setup costs with min = max make the one setup draw per type known.
            string home = Directory.GetCurrentDirectory();
            string folder = NewFolder();
            Directory.CreateDirectory(folder + "DATA");
            // Copies the real DATA files into a scratch folder so that one setup file can be
            // overwritten without touching the build output.
            foreach (string file in Directory.GetFiles(home + "/DATA"))
                File.Copy(file, folder + "DATA/" + Path.GetFileName(file));
            File.WriteAllText(folder + "DATA/SetupCostPerType.txt", "250\t350\t450\n250\t350\t450\n");
            int[] types = FirstRow(folder + "DATA/ProductTypes.txt");
            int[] variable = FirstRow(folder + "DATA/VariableCostPerType.txt");
            int[] setup = { 250, 350, 450 };

            var instance = new Instance();
            // CreateInstance reads DATA relative to the working directory. The finally block
            // restores it so the other tests still find DATA.
            Directory.SetCurrentDirectory(folder);
            try { instance.CreateInstance(1, 2, 3, 6, 23); }
            finally { Directory.SetCurrentDirectory(home); }

            foreach (CPU cpu in instance.CPUs)
            {
                double v = 0, f = 0;
                for (int i = 0; i < 40; i++)
                {
                    // The types file has 20 entries, reused through i % 20 for the 40 products,
                    // and type numbers start at 1.
                    v += variable[types[i % 20] - 1] * cpu.Alphas[i];
                    f += setup[types[i % 20] - 1] * cpu.Alphas[i];
                }
                // The cost is truncated by the int cast and not rounded: v = 101 gives 90.9,
                // stored as 90. It is repeated for all 12 periods.
                Assert.Equal(Enumerable.Repeat((double)(int)(v * 0.9), 12), cpu.VariableCosts);
                Assert.Equal(Enumerable.Repeat((double)(int)(f * 0.75), 12), cpu.FixedCosts);
            }
        }

        [Fact]
        public void SameSeedWritesSameFileAndAnotherSeedAnother()
        {
            string folder = NewFolder();
            var instance = new Instance();
            instance.CreateInstance(1, 1, 2, 3, 29);
            instance.WriteInstance(folder + "first/", 29);
            // Regenerating with the same object and seed must give identical text, so
            // CreateInstance cannot carry state over from the last call.
            instance.CreateInstance(1, 1, 2, 3, 29);
            instance.WriteInstance(folder + "again/", 29);
            instance.CreateInstance(1, 1, 2, 3, 31);
            instance.WriteInstance(folder + "again/", 31);

            string first = File.ReadAllText(folder + "first/29.txt");
            Assert.Equal(first, File.ReadAllText(folder + "again/29.txt"));
            Assert.NotEqual(first, File.ReadAllText(folder + "again/31.txt"));
        }

        [Fact]
        public void ReadInstanceSkipsCommentBlankAndUnknownLines()
        {
            string file = NewFolder() + "hand.txt";
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            // A blank line, lines tagged "c" and the unknown "x" line must all be skipped, leaving
            // one unit and one product over two periods.
            File.WriteAllText(file, "c header\np 2 1 2\n\nx 1 9 9\na 1 1 3\nf 1 10 20\nv 1 4 5\nd 1 3 5\nh 1 1 2\nc FILE END\n");

            var read = new Instance();
            read.ReadInstance(file);

            Assert.Equal((2, 1, 2), (read.Periods, read.CpuCount, read.ProductCount));
            // Assert.Single returns the only element. Here the values after the ID "1" on the "a"
            // line become the alphas.
            Assert.Equal(new double[] { 1, 3 }, Assert.Single(read.CPUs).Alphas);
            Assert.Equal(new double[] { 10, 20 }, read.CPUs[0].FixedCosts);
            Assert.Equal(new double[] { 4, 5 }, read.CPUs[0].VariableCosts);
            Assert.Equal(new double[] { 3, 5 }, Assert.Single(read.Products).Demands);
            Assert.Equal(new double[] { 1, 2 }, read.Products[0].HoldingCosts);
        }
    }
}
