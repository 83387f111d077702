/*
 * Stores a product's demand and holding cost per period, and precomputes the demand remaining from
 * each period to the end of the horizon.
 */
using System.Collections.Generic;

namespace InstanceCreator_v3
{
    class Product
    {
        public int ID;
        public List<double> Demands;
        public double[] CumulativeDemand;
        public List<double> HoldingCosts;

        public Product(int id_in, double[] d_in)
        {
            this.ID = id_in;
            this.Demands = new List<double>();
            this.Demands.AddRange(d_in);
            // Filled backwards as a suffix sum, so CumulativeDemand[i] totals periods i through
            // the last; for example, demands 5, 3, 2 give 10, 5, 2.
            CumulativeDemand = new double[Demands.Count];
            double buffer = 0;
            for (int i = (Demands.Count - 1); i >= 0; i--)
            {
                buffer += Demands[i];
                CumulativeDemand[i] = buffer;
            }
        }
        public void Fill_h(double[] h_in)
        {
            this.HoldingCosts = new List<double>();
            this.HoldingCosts.AddRange(h_in);
        }

    }
}
