// Ukázka: dělá za hostitelský program jen to, co třída SpravcePripojeni potřebuje.
using System;

namespace VeldeTo
{
    class Priklad
    {
        static void Main(string[] args)//args[0]: IP adresa modulu
        {
            SpravcePripojeni Spravce = new SpravcePripojeni();
            Spravce.AdresaModulu = args[0];
            Spravce.Pripsp();
            // Pripsp1 must follow Pripsp; it fills StringData with the Chip ID.
            Spravce.Pripsp1();
            Console.WriteLine("Chip ID: " + Spravce.StringData);
            int Hodnota;
            // The loop ends when Celeksm returns int.MaxValue, which it does once the module
            // closes the connection.
            while ((Hodnota = Spravce.Celeksm()) != int.MaxValue)//cte dokud je spojeni
            {
                Console.WriteLine("Hodnota {0}: Prumersm {1:F4}, Napetism {2:F6}, Odporsm {3:F2}, Teplotasm {4:F2} C",
                    Hodnota, Spravce.Prumersm(), Spravce.Napetism(), Spravce.Odporsm(), Spravce.Teplotasm());
            }
            Console.WriteLine("Celeksm: int.MaxValue, spojeni ukonceno");
            Console.WriteLine("Odpojsp: " + Spravce.Odpojsp());
        }
    }
}
