// Replacement for the agency's server (backGridWebApi): listens where --urls says,
// http://127.0.0.1:5080 by default.
Api.Servidor.Crear(args).Run();
