// Ejemplo: hace lo que hace el cliente Delphi con KBpCajef
// Uso: mono KBpCajefClient.exe <host> <port> <user>
using System;
using KBpCajefBD;

/// <summary>
/// Logs in with the user given as the third argument, then makes a few calls and prints each
/// result.
/// </summary>
class Program
{
    static void Main(string[] args)
    {
        using (KBpCajef cajef = new KBpCajef())
        {
            cajef.Set_Appserver(args[0], args[1]);
            object datos;
            string error;
            int login = cajef.ProgramLogin(new object[] { args[2] }, out datos, out error);
            Console.WriteLine("ProgramLogin: " + login + " " + error);
            if (login == 1)
                return;
            Console.WriteLine("BuscarFechaServidor: " + cajef.BuscarFechaServidor());
            Console.WriteLine("Generic: " + cajef.Generic(new object[] { "EMPRESA", args[2] }, out datos));
            int recsOut;
            object parametros = DBNull.Value, ownerData = null;
            object registros = cajef.AS_GetRecords("dspEmpleados", -1, out recsOut, 0, "SELECT * FROM EMPLEADOS", ref parametros, ref ownerData);
            Console.WriteLine("AS_GetRecords: " + registros + " (" + recsOut + ")");
        }
    }
}
