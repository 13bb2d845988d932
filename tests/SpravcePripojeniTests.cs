// Zkoušky úloh třídy SpravcePripojeni proti náhradě modulu ze stubs/ na 127.0.0.1:2000.
using System.Net.Sockets;
using System.Threading.Tasks;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]//port 2000 jen pro jednu zkousku

namespace VeldeTo
{
    public class SpravcePripojeniTests
    {
        /// <summary>
        /// Starts the stub listener, connects the manager to it, and only then accepts, because
        /// Pripsp must connect before Prijmi can return; the connection waits in the listener
        /// backlog until then.
        /// </summary>
        static SpravcePripojeni Pripoj(params string[] Argumenty)//spusti nahradu modulu a pripoji se k ni
        {
            TcpListener Posluchac = ModulStub.Naslouchej();
            SpravcePripojeni Spravce = new SpravcePripojeni { AdresaModulu = "127.0.0.1" };
            Spravce.Pripsp();
            // Prijmi stops the listener after one accept, so port 2000 is free again before the
            // next test starts.
            TcpClient Klient = ModulStub.Prijmi(Posluchac);//port se uvolni jeste v teto zkousce
            // Obsluz blocks on reads, so it runs on a task while the test thread drives the client
            // side.
            Task.Run(() => ModulStub.Obsluz(Klient, Argumenty));
            return Spravce;
        }

        [Fact]
        public void PripspSePripojiNaAdresuModulu()
        {
            // No stub is listening yet, so the connection attempt is expected to fail with a
            // SocketException.
            Assert.Throws<SocketException>(() => new SpravcePripojeni { AdresaModulu = "127.0.0.1" }.Pripsp());
            SpravcePripojeni Spravce = Pripoj("CHIP", "1");
            Assert.True(Spravce.Modul.Connected);
            Spravce.Odpojsp();
        }

        [Fact]
        public void Pripsp1VratiChipIdAnePozdrav()
        {
            SpravcePripojeni Spravce = Pripoj("CHIP-42", "1");
            Spravce.Pripsp1();
            Assert.Equal("CHIP-42", Spravce.StringData);
            Spravce.Odpojsp();
        }

        [Fact]
        public void CeleksmCteHodnotuOpakujePoChybeAKonciPriOdpojeni()
        {
            // For the second query the stub sends "zkomoleno" as it stands instead of hex. The
            // test expects Celeksm to skip it and return the next value. After the last value the
            // stub closes the connection, which should yield int.MaxValue.
            SpravcePripojeni Spravce = Pripoj("CHIP", "229508", "zkomoleno", "308296");
            Spravce.Pripsp1();
            Assert.Equal(229508, Spravce.Celeksm());
            Assert.Equal(308296, Spravce.Celeksm());
            Assert.Equal(int.MaxValue, Spravce.Celeksm());
            Spravce.Odpojsp();
        }

        [Fact]
        public void PrevodNaNapetiOdporATeplotu()
        {
            SpravcePripojeni Spravce = new SpravcePripojeni { Hodnotaint2 = 30000 };
            Assert.Equal(45.2497, Spravce.Prumersm(), 4);
            Assert.Equal(0.002086, Spravce.Napetism(), 6);
            Assert.Equal(2.503, Spravce.Odporsm(), 3);
            Spravce.Hodnotaodporu2 = 100.0;
            Assert.Equal(0.0, Spravce.Teplotasm(), 6);
            Spravce.Hodnotaodporu2 = 138.5;
            Assert.Equal(100.0, Spravce.Teplotasm(), 0);
            Spravce.Hodnotaint2 = 40000;
            Assert.Equal((45.2497 + 133.5877) / 2, Spravce.Prumersm(), 4);//prumer dvou hodnot
            // Ten calls in total with the buffer of ten slots are expected to wrap Poradi back to
            // slot 0.
            for (int i = 2; i < 10; i++)
            {
                Spravce.Prumersm();
            }
            Assert.Equal(0, Spravce.Poradi);//kruh se vratil na slot 0
            Spravce.Hodnotaint2 = 30000;
            // Slot 0 now holds the 30000 reading, while the other nine still hold the 40000
            // reading.
            Assert.Equal((45.2497 + 9 * 133.5877) / 10, Spravce.Prumersm(), 4);//prumer poslednich 10
            Assert.Equal(10, Spravce.Jmenovatel);
            Assert.Equal(45.2497, Spravce.NapetiPol[0], 4);
            Assert.Equal(133.5877, Spravce.NapetiPol[1], 4);
        }

        [Fact]
        public void OdpojspOdpovidaFalseFalseTrue()
        {
            SpravcePripojeni Spravce = Pripoj("CHIP", "1");
            // Odpojsp is expected to return false and clear Modul on a connected manager.
            Assert.False(Spravce.Odpojsp());
            Assert.Null(Spravce.Modul);
            SpravcePripojeni Nepripojeny = new SpravcePripojeni();
            Assert.False(Nepripojeny.Odpojsp());
            // On an unconnected manager the first call is expected to return false and the second
            // true.
            Assert.True(Nepripojeny.Odpojsp());
        }
    }
}
