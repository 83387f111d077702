/*
 * Generates ten instances with one parameter set, one per seed. A single Instance object is
 * reused, and each CreateInstance call overwrites it before it is written.
 */
namespace InstanceCreator_v3
{
    class Program
    {
        static void Main(string[] args)
        {
            Instance instance = new Instance();

            {
                double Param_T = 3;
                double Param_J = 2;
                double Param_CPU = 5;
                int Param_Max_Den = 6;

                // The folder name joins the parameters; for example, 3, 2, 5 and 6 give
                // "3_2_5_6/". Each file inside is named by its seed.
                string Ins_Folder = "" + Param_T + "_" + Param_J + "_" + Param_CPU + "_" + Param_Max_Den + @"/";

                int[] Seeds = new int[10] { 13, 17, 19, 23, 29, 31, 37, 41, 43, 47 };

                foreach (int Seed in Seeds)
                {
                    instance.CreateInstance(Param_T, Param_J, Param_CPU, Param_Max_Den, Seed);
                    instance.WriteInstance(@"D:/YandexDisk/Thesis/CODES/INSTANCES/" + Ins_Folder, Seed);
                }
            }
        }
    }
}
