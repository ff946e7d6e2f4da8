// Stand-in for SQL Server, which cannot run on these machines. A small TDS 7.4 listener on
// 127.0.0.1:1433 that the real System.Data.SqlClient talks to: it logs in to MariaDB with the
// client's user, password and database, runs each called stored procedure there through
// MySqlConnector and sends the result sets back. It speaks only what the Budgets library uses:
// PRELOGIN without encryption, LOGIN7, and RPC calls of stored procedures by name.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace SqlServer
{
    public static class Program
    {
        public static async Task Main()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 1433);
            listener.Start();
            Console.WriteLine("SQL Server stand-in listening on 127.0.0.1:1433");
            while (true)
            {
                TcpClient client = await listener.AcceptTcpClientAsync();
                _ = Task.Run(() => new TdsSession(client).Run());
            }
        }
    }
}
