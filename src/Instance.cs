/*
 * Builds lot-sizing instances in two ways: by parsing a tagged text file, or by generating one
 * from tab-separated template tables and a seeded random generator. It also writes instances back
 * out in the same tagged format. CreateInstance and ReadInstance each replace the Products and
 * CPUs lists and set the three size fields. WriteInstance relies on those size fields to know how
 * many values to emit per line. Its section order (p, then a, f, v, d, h) matches what
 * ReadInstance needs: sizes must be known before vectors are read, and CPUs and products must
 * exist before their cost lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;

namespace InstanceCreator_v3
{
    class Instance
    {
        public int Periods;
        public int CpuCount;
        public int ProductCount;

        public List<Product> Products;
        public List<CPU> CPUs;

        /// <summary>
        /// Reads space-separated lines keyed by their first token; "c" comments and unknown tags
        /// are skipped. Vector values start at the third token, after the tag and the ID.
        /// </summary>
        public void ReadInstance(string Path)
        {
            this.Products = new List<Product>();
            this.CPUs = new List<CPU>();
            using (var reader = new StreamReader(Path))
            {
                while (!reader.EndOfStream)
                {
                    var text = reader.ReadLine().Split(' ');
                    switch(text[0])
                    {
                        case "c":
                            continue;
                        // The "p" line sets the sizes used to dimension every later array, so it
                        // must appear before any a, f, v, d or h line.
                        case "p":
                            this.Periods = Int32.Parse(text[1]);
                            this.CpuCount = Int32.Parse(text[2]);
                            this.ProductCount = Int32.Parse(text[3]);
                            continue;
                        case "a":
                            double[] Alphas = new double[this.ProductCount];
                            for (int i = 0; i < this.ProductCount; i++)
                                Alphas[i] = Double.Parse(text[2 + i]);

                            // CPUs are appended in file order, and later f and v lines look them
                            // up at ID minus one, so a lines must list IDs 1, 2, 3 and so on in
                            // order.
                            this.CPUs.Add(new CPU(Int32.Parse(text[1]), Alphas));
                            continue;
                        case "f":
                            double[] fs = new double[this.Periods];
                            for (int i = 0; i < this.Periods; i++)
                                fs[i] = Double.Parse(text[2 + i]);
                            this.CPUs[Int32.Parse(text[1])-1].Fill_f(fs);
                            continue;
                        case "v":
                            double[] vs = new double[this.Periods];
                            for (int i = 0; i < this.Periods; i++)
                                vs[i] = Double.Parse(text[2 + i]);
                            this.CPUs[Int32.Parse(text[1])-1].Fill_c(vs);
                            continue;
                        case "d":
                            double[] demands = new double[this.Periods];
                            for (int i = 0; i < this.Periods; i++)
                                demands[i] = Double.Parse(text[2 + i]);
                            // Products follow the same rule: they are appended in file order, and
                            // h lines find them at ID minus one.
                            this.Products.Add(new Product(Int32.Parse(text[1]), demands));
                            continue;
                        case "h":
                            double[] hs = new double[this.Periods];
                            for (int i = 0; i < this.Periods; i++)
                                hs[i] = Double.Parse(text[2 + i]);
                            this.Products[Int32.Parse(text[1])-1].Fill_h(hs);
                            continue;
                        default:
                            continue;
                    }
                }
            }
        }

        /// <summary>
        /// Sizes come from the template tables: 20*Param_J products, 20*Param_J*Param_CPU units and
        /// 12*Param_T periods. For example, T=3, J=2, CPU=5 gives 36 periods, 40 products and 200
        /// units. Random draws are consumed in a fixed order, so reordering any step changes every
        /// instance for a seed. Param_Max_Den is the max number of products that may use the same
        /// CPU, used in the random draw.
        /// </summary>
        public void CreateInstance (double Param_T, double Param_J, double Param_CPU, int Param_Max_Den, int Seed)
        {
            bool Additional_CPU = false; //True de ifadesi dedicated CPU demeye denk geliyor.

            // Product type (1 to 3) of each of the 20 templates, holding cost per type, min and
            // max demand per template, min and max setup cost per type, seasonal factors by
            // pattern, type and month, and variable cost per type.
            int[] ProductsTypes = new int[20];
            double[] Holding_Costs = new double[3];
            int[,] Demands = new int[20, 2];
            int[,] Setup_Costs = new int[3, 2];
            double[,,] Seasons = new double[3,3,12];
            int[] Variable_Costs = new int[3];

            //INPUT FILES
            double Discount_Var = 0.9;
            // Multiplier for fixed costs of CPUs whose alphas sum to more than 1; a CPU whose
            // alphas sum to exactly 1 keeps the undiscounted cost, as with Discount_Var.
            double Discount_Fixed = 0.75;
            int Min_Den = 2; //Min number of products each CPU

            string Path = "DATA/";

            // Template files are read from DATA/ relative to the working directory; each
            // single-row table is tab-separated with no label column.
            using (var reader = new StreamReader(Path+"ProductTypes.txt"))
            {
                var line = reader.ReadLine().Split('\t');
                for (int i = 0; i < 20; i++)
                    ProductsTypes[i] = Convert.ToInt32(line[i]);
            }
            using (var reader = new StreamReader(Path + "HoldingCostPerType.txt"))
            {
                var line = reader.ReadLine().Split('\t');
                for (int i = 0; i < 3; i++)
                    Holding_Costs[i] = Convert.ToDouble(line[i]);
            }
            using (var reader = new StreamReader(Path + "Demand.txt"))
            {
                // Demand.txt has two header lines, then a min row and a max row whose first column
                // is a label, hence the offset i+1.
                reader.ReadLine();
                reader.ReadLine();

                var line = reader.ReadLine().Split('\t');
                for (int i = 0; i < 20; i++)
                    Demands[i,0] = Convert.ToInt32(line[i+1]);

                line = reader.ReadLine().Split('\t');
                for (int i = 0; i < 20; i++)
                    Demands[i,1] = Convert.ToInt32(line[i+1]);
            }
            using (var reader = new StreamReader(Path + "SetupCostPerType.txt"))
            {
                var line = reader.ReadLine().Split('\t');
                for (int i = 0; i < 3; i++)
                    Setup_Costs[i,0] = Convert.ToInt32(line[i]);
                line = reader.ReadLine().Split('\t');
                for (int i = 0; i < 3; i++)
                    Setup_Costs[i, 1] = Convert.ToInt32(line[i]);
            }

            using (var reader = new StreamReader(Path + "Seasonality.txt"))
            {
                // After one header line, each row names a pattern and a type (both 1-based)
                // followed by 12 monthly factors; any combination not listed stays 0.
                reader.ReadLine();
                while(!reader.EndOfStream)
                {
                    var line = reader.ReadLine().Split('\t');
                    int i = Convert.ToInt32(line[0])-1;
                    int j = Convert.ToInt32(line[1])-1;
                    for (int k = 0; k < 12; k++)
                        Seasons[i,j,k] = Convert.ToDouble(line[k+2]);
                }
            }

            using (var reader = new StreamReader(Path+"VariableCostPerType.txt"))
            {
                var line = reader.ReadLine().Split('\t');
                for (int i = 0; i < 3; i++)
                    Variable_Costs[i] = Convert.ToInt32(line[i]);
            }

            //RANDOM NUMBER GENERATOR
            Random rand = new Random(Seed);

            //PRODUCTS
            List<Product> Pros = new List<Product>();
            // Products cycle through the 20 templates with i % 20, so product 21 reuses template 1
            // with a fresh random base demand.
            for (int i = 0; i < 20 * Param_J; i++)
            {
                // Base demand is uniform between the template's min and max; for example, min 100,
                // max 200 and a draw of 0.25 give 125.
                double demand = rand.NextDouble() * (Demands[i % 20, 1] - Demands[i % 20, 0]) + Demands[i % 20, 0];
                double[] d_t = new double[(int)(12 * Param_T)];
                double[] h_it = new double[(int)(12 * Param_T)];

                for (int t = 0; t < 12 * Param_T; t++)
                {
                    // Only seasonality pattern 0 is used. The factor repeats every 12 periods and
                    // the result is truncated to a whole number; for example, 125 * 1.1 = 137.5
                    // becomes 137.
                    d_t[t] = (int)(demand * Seasons[0, (ProductsTypes[i % 20] - 1), t % 12]);
                    // Holding cost is the same in every period and depends only on the product's
                    // type.
                    h_it[t] = Holding_Costs[ProductsTypes[i % 20] - 1];
                }
                Pros.Add(new Product(i + 1, d_t));
                Pros[i].Fill_h(h_it);
            }

            //CPU
            List<CPU> CPUs = new List<CPU>();
            // With dedicated CPUs on, each product first gets a CPU that makes only it (alpha 1),
            // with IDs 1 to the product count; B_org then shifts the shared CPUs' IDs past them.
            if (Additional_CPU == true)
            {
                foreach (Product p in Pros)
                {
                    double[] Alphas = new double[(int)(20 * Param_J)];
                    for (int i = 0; i < 20 * Param_J; i++)
                        Alphas[i] = i == (p.ID - 1) ? 1 : 0;

                    CPUs.Add(new CPU(p.ID, Alphas));
                }
            }

            List<List<Product>> Assignments = new List<List<Product>>();
            int B_org = 0;
            if (Additional_CPU == true) B_org = (int)(20 * Param_J);

            for (int i = 0; i < 20 * Param_J * Param_CPU; i++)
                Assignments.Add(new List<Product>());

            // Each product is placed on one of the first ProductCount shared CPUs, so every
            // product has at least one producer; the remaining lists start empty.
            for (int i = 0; i < 20 * Param_J; i++)
            {
                Assignments[i].Add(Pros[i]);
            }

            foreach (List<Product> Assinment in Assignments)
            {
                // Den is uniform in Min_Den..Param_Max_Den inclusive. The list is topped up with
                // distinct random products until it holds Den, and a list already at or above Den
                // is left as it is. Param_Max_Den must not exceed the product count, or the retry
                // loop cannot find a new product.
                int Den = rand.Next(Min_Den, Param_Max_Den + 1);
                int Card = Assinment.Count();
                for (int i = 0; i < Den - Card; i++)
                    while (true)
                    {
                        int Buf = rand.Next((int)(20 * Param_J));
                        if (!Assinment.Contains(Pros[Buf]))
                        {
                            Assinment.Add(Pros[Buf]);
                            break;
                        }
                    }
            }

            for (int i = 0; i < 20 * Param_J * Param_CPU; i++)
            {
                double[] Alphas = new double[(int)(20 * Param_J)];
                foreach (Product p in Assignments[i])
                {
                    // Each assigned product gets an integer alpha from 1 to 5; unassigned products
                    // keep 0.
                    Alphas[p.ID - 1] = rand.Next(1, 5 + 1);
                }
                CPUs.Add(new CPU(i + B_org + 1, Alphas));
            }

            // Variable cost is the alpha-weighted sum of the products' type costs, discounted
            // unless the alphas sum to 1. For example, alphas 2 and 3 on types costing 10 and 20
            // give 80, times 0.9 = 72, used in every period. Shared CPUs hold at least two
            // products with alpha at least 1, so only dedicated CPUs skip the discount.
            foreach (CPU cpu in CPUs)
            {
                double Var = 0;
                double Sum = 0;
                for (int i = 0; i < 20 * Param_J; i++)
                {
                    Var += Variable_Costs[ProductsTypes[i % 20] - 1] * cpu.Alphas[i];
                    Sum += cpu.Alphas[i];
                }
                Var = Sum == 1 ? Var : Var * Discount_Var;
                double[] t = new double[(int)(12 * Param_T)];
                for (int i = 0; i < 12 * Param_T; i++)
                {
                    t[i] = (int)Var;
                }
                cpu.Fill_c(t);
            }



            // One setup cost per type is drawn uniformly between its min and max, after all alpha
            // draws, and is shared by every CPU.
            double[] Setups = new double[3];
            for (int i = 0; i < 3; i++)
                Setups[i] = rand.NextDouble() * (Setup_Costs[i, 1] - Setup_Costs[i, 0]) + Setup_Costs[i, 0];

            // Fixed cost follows the same weighted-sum rule with the 0.75 discount and is
            // truncated per period; zero alphas would add nothing, so the > 0 check only skips
            // them.
            foreach (CPU cpu in CPUs)
            {
                double Var = 0;
                double Sum = 0;
                for (int i = 0; i < 20 * Param_J; i++)
                    if (cpu.Alphas[i] > 0)
                    {
                        Var += Setups[ProductsTypes[i % 20] - 1] * cpu.Alphas[i];
                        Sum += cpu.Alphas[i];
                    }

                Var = Sum == 1 ? Var : Var * Discount_Fixed;
                double[] t = new double[(int)(12 * Param_T)];
                for (int i = 0; i < 12 * Param_T; i++)
                {
                    t[i] = (int)Var;
                }
                cpu.Fill_f(t);
            }


            // Sizes are set last; when dedicated CPUs are on, they add one CPU per product to the
            // count.
            this.Periods = (int)(12 * Param_T);
            this.ProductCount = (int)(20 * Param_J);
            this.CpuCount = (int)(20 * Param_J * Param_CPU);
            if (Additional_CPU == true) this.CpuCount += this.ProductCount;

            this.Products = Pros;
            this.CPUs = CPUs;
        }

        /// <summary>
        /// Writes to Path + Seed + ".txt", so Path must end with a separator; the directory is
        /// created first if it is missing. Header lines start with "c" so ReadInstance skips them.
        /// </summary>
        public void WriteInstance(string Path, int Seed)
        {
            Directory.CreateDirectory(Path);
            using (var writer = new StreamWriter(Path + Seed + ".txt"))
            {
                writer.WriteLine("c Deliberate and Controlled Co - production Dynamic Lot Sizing Problem");
                writer.WriteLine("c p - Problem Description");
                writer.WriteLine("c p - Period CPUCount ProductCount");
                writer.WriteLine("c a - Alphas for Products");
                writer.WriteLine("c a - CPU a1 a2 a3...");
                writer.WriteLine("c f - Fixed Costs for Periods");
                writer.WriteLine("c f - CPU f1 f2 f3...");
                writer.WriteLine("c v - Variable Cost for Periods");
                writer.WriteLine("c v - CPU c1 c2 c3...");
                writer.WriteLine("c d - Demand for Products");
                writer.WriteLine("c d - PRO d1 d2 d3...");
                writer.WriteLine("c h - Holding Cost for Products");
                writer.WriteLine("c h - PRO h1 h2 h3...");
                writer.WriteLine("c FILE START");

                // Section order matters to ReadInstance: the p line first, then a lines before f
                // and v, and d lines before h.
                writer.WriteLine("p " + this.Periods + " " + this.CpuCount + " " + this.ProductCount);

                foreach (CPU cpu in this.CPUs)
                {
                    writer.Write("a " + cpu.ID);
                    // The number of values per line comes from the size fields, not the list
                    // lengths, so those fields must match the lists.
                    for (int i = 0; i < this.ProductCount; i++)
                        writer.Write(" " + cpu.Alphas[i]);
                    writer.Write("\n");
                }

                foreach (CPU cpu in this.CPUs)
                {
                    writer.Write("f " + cpu.ID);
                    for (int i = 0; i < this.Periods; i++)
                        writer.Write(" " + cpu.FixedCosts[i]);
                    writer.Write("\n");
                }

                foreach (CPU cpu in this.CPUs)
                {
                    writer.Write("v " + cpu.ID);
                    for (int i = 0; i < this.Periods; i++)
                        writer.Write(" " + cpu.VariableCosts[i]);
                    writer.Write("\n");
                }

                foreach (Product p in this.Products)
                {
                    writer.Write("d " + p.ID);
                    for (int i = 0; i < this.Periods; i++)
                        writer.Write(" " + p.Demands[i]);
                    writer.Write("\n");
                }

                foreach (Product p in this.Products)
                {
                    writer.Write("h " + p.ID);
                    for (int i = 0; i < this.Periods; i++)
                        writer.Write(" " + p.HoldingCosts[i]);
                    writer.Write("\n");
                }
                writer.WriteLine("c FILE END");
            }
        }
    }
}
