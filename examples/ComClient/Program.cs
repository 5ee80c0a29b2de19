// Does the part of the Delphi/DataSnap COM client: dotnet run --project examples/ComClient -- HOST PORT USER
using System;
using KCoVariaBD;

// One object serves both interfaces: IKCoVaria for the Kactus calls and Midas.IAppServer for the
// DataSnap provider calls.
var kcovaria = new KCoVaria();
IKCoVaria app = kcovaria;
Midas.IAppServer provider = kcovaria;

// Connects to HOST and PORT from the command line before any other call; USER is the only item
// sent to ProgramLogin.
app.Set_Appserver(args[0], args[1]);
int code = app.ProgramLogin(new object[] { args[2] }, out object login, out string error);
Console.WriteLine($"ProgramLogin: {code} {error}");
// Code 1 means the login failed, with the reason in error, so the object is disposed and the
// process exits with 1.
if (code == 1)
{
    kcovaria.Dispose();
    return 1;
}

Console.WriteLine($"BuscarFechaServidor: {app.BuscarFechaServidor()}");
int count = app.Generic(new object[] { "EMPLEADOS", 2026 }, out object generic);
Console.WriteLine($"Generic: {count} [{string.Join(", ", (object[])generic)}]");

object ownerData = null;
provider.AS_ApplyUpdates("dspEmpleados", new byte[] { 1, 2, 3 }, -1, out int errors, ref ownerData);
object parameters = DBNull.Value;
var packet = (byte[])provider.AS_GetRecords("dspEmpleados", -1, out int records, 0, null, ref parameters, ref ownerData);
Console.WriteLine($"AS_ApplyUpdates: {errors} errors; AS_GetRecords: {records} record(s) [{string.Join(", ", packet)}]");
Console.WriteLine($"AS_GetProviderNames: {provider.AS_GetProviderNames()}");

code = app.EjecutarSQL(new object[] { "SELECT COD_EMPR FROM GN_EMPRE" }, out object rows, out error);
Console.WriteLine($"EjecutarSQL: {code} [{string.Join(", ", (object[])rows)}] {error}");
kcovaria.Dispose();
return 0;
