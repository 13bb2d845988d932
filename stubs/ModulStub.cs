// Náhrada Wi-Fi modulu (zařízení) pro zkoušky a ukázku, ne skutečný firmware: naslouchá na 127.0.0.1:2000,
// obslouží jedno spojení, pošle pozdrav, na "$$$" odpoví Chip ID a na každé "show q 3" další hodnotou.
// Příkazová řádka: Chip ID, pak hodnoty jako desítková čísla; co není číslo, pošle jak stojí.
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace VeldeTo
{
    public class ModulStub //nahrada wifi modulu
    {
        static void Main(string[] args)
        {
            Obsluz(Prijmi(Naslouchej()), args);
        }

        public static TcpListener Naslouchej()//otevre port 2000 na loopback
        {
            TcpListener Posluchac = new TcpListener(IPAddress.Loopback, 2000);
            Posluchac.Server.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.ReuseAddress, true);//port hned znovu pouzitelny
            Posluchac.Start();
            return Posluchac;
        }

        public static TcpClient Prijmi(TcpListener Posluchac)//prijme jedine spojeni
        {
            TcpClient Klient = Posluchac.AcceptTcpClient();
            Posluchac.Stop();//obsluhuje jen jedno spojeni
            return Klient;
        }

        public static void Obsluz(TcpClient Klient, string[] Argumenty)//Argumenty: Chip ID, pak hodnoty
        {
            using (Klient)
            {
                NetworkStream Ns = Klient.GetStream();
                Posli(Ns, "Modul pripraven\r\n");//pozdrav po pripojeni
                byte[] Data = new byte[1024];
                string Prijato = "";//prijaty, dosud nezpracovany text
                int Dalsi = 1;//index dalsi hodnoty v Argumenty
                int Recv;
                while (Dalsi < Argumenty.Length && (Recv = Ns.Read(Data, 0, Data.Length)) > 0)
                {
                    Prijato += Encoding.ASCII.GetString(Data, 0, Recv);
                    int Konec;
                    if (Prijato.Contains("$$$"))//dotaz na ChipID
                    {
                        Prijato = "";
                        Posli(Ns, Argumenty[0]);
                    }
                    else if ((Konec = Prijato.IndexOf('\r')) >= 0)//cely prikaz
                    {
                        string Prikaz = Prijato.Substring(0, Konec).Trim();
                        Prijato = Prijato.Substring(Konec + 1);
                        if (Prikaz == "show q 3")//dotaz na analogovy kanal 3
                        {
                            int Cislo;
                            string Hex = int.TryParse(Argumenty[Dalsi], out Cislo) ? Cislo.ToString("X5") : Argumenty[Dalsi];
                            Dalsi++;
                            Posli(Ns, "kanal 3, hex: " + Hex + "\r\n");//hodnota od indexu 14
                        }
                    }
                }
            }//hodnoty dosly: zavre spojeni
        }

        static void Posli(NetworkStream Ns, string Text)//jedna odpoved jednim zapisem
        {
            byte[] Bajty = Encoding.ASCII.GetBytes(Text);
            Ns.Write(Bajty, 0, Bajty.Length);
        }
    }
}
