using System;
using System.Net.Sockets;
using System.Text;
using System.Windows.Forms;

namespace VeldeTo
{
    public class SpravcePripojeni //třída komunikace s modulem pres TCP/IP spojeni se starsi verzí firmware
    {
        public TcpClient Modul = null;  //spojení s modulem
        public bool Jizpripojen = false;  //proměnná comm už existijící
        public bool Spojeni = true; //promenna která zajistí že první připojení proběhne vždy v pořádku
        public byte[] Data = new byte[1024]; //1024 bajtové pole 
        public byte[] Data2 = new byte[1024];
        public NetworkStream Ns1;  //datový tok pro dotaz na ChipID
        public NetworkStream Ns2;//datový tok pro čtení dat

        public string Input;//proměnná do které se ukládá vysílaný řetězec
        public string StringData;//přijímaná data zpracovaná na řetězec
        public double KonstantaA = 0.0039083; //zde zadejte svoji hodnotu koeficientu A pro prepocet odporu na teplotu
        public double KonstantaB = -0.000000575;//zde zadejte svoji hodnotu koeficientu B pro prepocet odporu na teplotu
        public bool Jizodpojen = false;//zda je prave odpojen
        public double Hodnotadouble2; //navratova hodnota pro rozriz vykonu
        public double HodnotanapetiU22;//navratova hodnota pro napeti U2
        public double HodnotaNapetiDel;//navratova hodnota pro napeti naper delicem
        public double Hodnotaodporu2;//hodnota pro prevod na odpor
        public double Hodnotateploty2;//navratova hodnota teploty
        public double NapetiPrum; //v protokolu zadávaná hodnota, s kterou se pracuje v podprogramech
        public double NapetiPrum0;//hodnota poctu napeti
        public double[] NapetiPol = new double[10]; //pole pro ulozeni poslednich 10 hodnot napeti
        public double Pododmocninou;//pomocná promenna pro vypocet teploty

        public string Input2;//proměnná do které se ukládá vysílaný řetězec
        public string StringData2;//přijímaná data zpracovaná na řetězec ze základního dotazu
        public string Hodnotahex2;//ziskana hodnota ze základního dotazu
        public string Hodnotahex22;//ziskana hodnota ze základního dotazu
        public int Recv2;
        public int Poradi;//promenna portuje stav vnitrního cyklu pro zjisteni hodnoty
        public int Jmenovatel;//promenna portuje stav incializačního pocatku posloupnosti zjisteni hodnoty
        public int Hodnotaint2;//navratová hodnota metody Výkon;

        public int Recv;//promenna vnitrního podprogramu Pripsp1()
        public string AdresaModulu = "192.168.1.14";//IP adresa wifi modulu

        public void Pripsp()//metoda pripojenie k wifi modulu komunikujicího pres TCP/IP
        {
            // The constructor connects synchronously and throws if the module cannot be reached.
            Modul = new TcpClient(AdresaModulu, 2000);

        }
        public void Pripsp1()//metoda pripojenie k wifi modulu komunikujicího pres TCP/IP na pozadi
        {
            // Modul must already be set by Pripsp, otherwise accessing Connected throws.
            if (Modul.Connected) //zda jiz je spojeni vytvoreno
            {
                Ns1 = Modul.GetStream();//zda prijimam data

                // Reads until nothing is pending, so that bytes already waiting are not taken as
                // the answer to the "$$$" query. Read blocks if no data has arrived yet.
                do//zda jiz jsou data prijata
                {
                    Recv = Ns1.Read(Data, 0, Data.Length);//ktere data jsou prijata
                    StringData = Encoding.ASCII.GetString(Data, 0, Recv);//preved prijata data do ascii
                }
                while (Ns1.DataAvailable);

                Input = "$$$";//vysilani dotazu na ChipID
                Ns1.Write(Encoding.ASCII.GetBytes(Input), 0, Input.Length);
                Ns1.Flush();

                // Only one Read is done for the reply, so the reply may arrive only in part.
                Recv = Ns1.Read(Data, 0, Data.Length);
                StringData = Encoding.ASCII.GetString(Data, 0, Recv);
            }
            else
            {
            }

        }
        public bool Odpojsp() //metoda pro odpojeni a zastaveni vnitrniho cyklu tridy s prihlednutim ke druhu spojeni
        {
            // Returns false after closing a live connection. With no connection, the first call
            // clears Spojeni and returns false, and later calls return true.
            if (Modul != null)
            {
                Modul.Close();
                Modul = null;
                Jizpripojen = false;
                return Jizodpojen = false;
            }
            else if (Spojeni)
            {
                return Spojeni = false;
            }
            else
            {
                Modul = null;
                Jizpripojen = false;
                return Jizodpojen = true;
            }
        }
        public int Celeksm()//metoda na prepocet protokolu do uzitecné podoby
        {
            bool chybaPrenosu;
            bool chybaOdpovedi;
            if (Modul.Connected)
            {
                do//kontrola chyby
                {
                    // A FormatException during send or read sets chybaPrenosu, so the query is sent again.
                    do
                    {
                        chybaPrenosu = false;
                        chybaOdpovedi = false;
                        // The stream is fetched again on every retry so that each attempt uses the
                        // current connection.
                        Ns2 = Modul.GetStream();//zda je zahajeno spojeni
                        Input2 = "show q 3 \r ";//dotaz na výkon zesilovace
                        try
                        {
                            Ns2.Write(Encoding.ASCII.GetBytes(Input2), 0, Input2.Length);//vysilani zde vysílaný dotaz na volt. omez.
                            Ns2.Flush();
                            Recv2 = Ns2.Read(Data2, 0, Data2.Length);
                        }
                        catch (FormatException)//odchytí očekávanou chybu při komunikační chybu v tcp/ip lince
                        {
                            chybaPrenosu = true;
                        }
                        catch (System.IO.IOException)//odchytí očekávanou chybu ve spojení, chyba vnitřní logiky
                        {
                            // int.MaxValue is the return value callers get when the stream fails
                            // or the link is down.
                            return Hodnotaint2 = int.MaxValue;
                        }
                    }
                    while (chybaPrenosu);


                    StringData2 = Encoding.ASCII.GetString(Data2, 0, Recv2);//prevod tokoveho souboru na retezec
                    try
                    {
                        // Takes the 5 characters from index 14 of the reply and reads them as hex.
                        // A reply that is too short or not valid hex throws, and the outer loop
                        // sends the query again.
                        Hodnotahex2 = StringData2.Substring(14, 5);//zkracene vste jen pozadovany retezec
                        Hodnotahex22 = Hodnotahex2;

                        Hodnotaint2 = int.Parse(Hodnotahex22, System.Globalization.NumberStyles.HexNumber);//převod HEX to Int
                    }
                    catch (Exception)
                    {
                        chybaOdpovedi = true;
                    }
                }
                while (chybaOdpovedi);
                return Hodnotaint2;//navraci hodnotu o výkonu
            }
            else
            {
                return Hodnotaint2 = int.MaxValue;//navratova hodnota kdyz jsou nektera lina neaktivni
            }
        }
        public double Prumersm()//vystup prikazu pro doposud přijatý příkaz převaděcí data do finální podoby
        {
            Hodnotadouble2 = Hodnotaint2;
            // Linear scaling of the raw integer. For example, 30000 gives 30000/1000·8.8338 −
            // 219.83 = 45.184, and adding 0.0657 gives 45.2497.
            HodnotanapetiU22 = Hodnotadouble2 / 1000.0 * 8.8338 - 219.83;
            HodnotaNapetiDel = HodnotanapetiU22 + 0.0657;
            // NapetiPol is a ring of 10 slots, and Poradi wraps back to 0 after 9. Jmenovatel
            // counts the filled slots and stops at 10; the result is their arithmetic mean.
            NapetiPol[Poradi] = HodnotaNapetiDel;
            if (Jmenovatel < NapetiPol.Length) { Jmenovatel++; }
            Poradi++;
            if (Poradi == NapetiPol.Length) { Poradi = 0; }
            double Soucet = 0.0;//soucet ulozenych hodnot, prazdne sloty jsou 0
            foreach (double Napeti in NapetiPol) { Soucet += Napeti; }
            return NapetiPrum0 = Soucet / Jmenovatel;//aritmeticky prumer poslednich hodnot
        }
        public double Napetism()//aritmeticky průmer napětí vysílaný jako 16bitové slovo, 1 LSB je 46µV
        {
            // Uses NapetiPrum0, so Prumersm must run first. For example, 45.2497/1000·0.0461 ≈
            // 0.002086.
            return NapetiPrum = NapetiPrum0 / 1000.0 * 0.0461;

        }
        public double Odporsm()//převod napětí na hodnotu odporu
        {
            // Uses NapetiPrum, so Napetism must run first. For example, 0.002086/0.000833336 ≈
            // 2.503.
            return Hodnotaodporu2 = NapetiPrum / 0.000833336;
        }
        public double Teplotasm()//převod hodnoty odporu na teplotu
        {
            // Solves R = 100·(1 + A·t + B·t²) for t, the quadratic multiplied through by 5. For
            // example, R = 100 gives sqrt(25·A²) − 5·A = 0, so t = 0. A negative value under the
            // root makes Math.Sqrt return NaN.
            return Hodnotateploty2 = (Math.Sqrt(Pododmocninou = KonstantaB * Hodnotaodporu2 - 100.0 * KonstantaB + 25.0 * Math.Pow(KonstantaA, 2.0)) - 5.0 * KonstantaA) / (10.0 * KonstantaB);

        }
    }
}
