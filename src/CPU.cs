/*
 * Holds one CPU's per-product coefficients and its per-period fixed and variable costs. The
 * constructor and fill methods copy the given arrays into new lists.
 */
using System.Collections.Generic;

namespace InstanceCreator_v3
{
    class CPU
    {
        public int ID;
        /// <summary>
        /// Indexed by product ID minus one; zero marks a product not assigned to this CPU.
        /// </summary>
        public List<double> Alphas;

        public List<double> FixedCosts;
        public List<double> VariableCosts;

        public CPU(int id_in, double[] Alphas_in)
        {
            this.ID = id_in;
            this.Alphas = new List<double>();
            this.Alphas.AddRange(Alphas_in);
        }

        public void Fill_f(double[] f_in)
        {
            this.FixedCosts = new List<double>();
            this.FixedCosts.AddRange(f_in);
        }

        public void Fill_c(double[] c_in)
        {
            this.VariableCosts = new List<double>();
            this.VariableCosts.AddRange(c_in);
        }
    }
}
