// Part of the DradeVo server stand-in: dispatch, the token flow, account, profile and residential (zonas) controllers.
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using static DradeVo.Api.Store;

namespace DradeVo.Api
{
    public partial class Handlers
    {
        readonly Store db;
        readonly Dictionary<string, Func<Ctx, R>> routes = new Dictionary<string, Func<Ctx, R>>(StringComparer.OrdinalIgnoreCase);
        readonly HashSet<string> anonymous = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        static readonly Random Rnd = new Random();

        public Handlers(Store store)
        {
            db = store;
            Cuenta();
            AreasYEventos();
            Comida();
            Vecinos();
            Accesos();
        }

        void On(string verb, string controller, Func<Ctx, R> handler, bool anon = false)
        {
            routes[verb + " " + controller] = handler;
            if (anon) anonymous.Add(verb + " " + controller);
        }

        public R Dispatch(string controller, string verb, Ctx c)
        {
            string key = verb + " " + controller;
            if (!routes.TryGetValue(key, out var h)) return R.Err("Recurso no encontrado: " + key);
            lock (db)
            {
                // ZonasUsuarioApi?email is called before login.
                bool anon = anonymous.Contains(key) || (key.Equals("GET ZonasUsuarioApi", StringComparison.OrdinalIgnoreCase) && c.Has("email"))
                            || (key.Equals("GET ZonasApi", StringComparison.OrdinalIgnoreCase) && c.Has("filtro"));
                if (!anon && c.User == null) return R.Err("Tu sesión expiró, vuelve a iniciar sesión.");
                if (c.User != null && !db.All("Usuarios").Contains(c.User)) return R.Err("La cuenta ya no existe.");
                return h(c);
            }
        }

        // ---------------- helpers ----------------
        static string BaseUrl(Ctx c) => c.Http.Request.Scheme + "://" + c.Http.Request.Host;
        static string Fecha(DateTime? d) => d?.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture);
        static string FechaLarga(DateTime? d, string lang) => d?.ToString("dd MMM yyyy hh:mm tt", CultureInfo.GetCultureInfo(lang == "en" ? "en-US" : "es-MX"));
        static JArray Arr(IEnumerable<JToken> items) => new JArray(items.Select(x => x.DeepClone()));
        static string Nombre(JObject u) => u == null ? null : (S(u["Nombres"]) + " " + S(u["ApellidoPaterno"])).Trim();
        JObject Zona(long id) => db.Find("Zonas", "IdZona", id);
        /// <summary>The residential a (sub-)zone belongs to.</summary>
        long Residencial(long idZona)
        {
            var z = Zona(idZona);
            long padre = z == null ? 0 : L(z["IdZonaPadre"]);
            return padre != 0 ? padre : idZona;
        }
        bool EnResidencial(JObject o, Ctx c) => Residencial(L(o["IdZona"])) == c.IdZona;
        JObject Usuario(long id) => db.Find("Usuarios", "IdUser", id);
        JObject UsuarioPorCorreo(string correo) =>
            db.All("Usuarios").FirstOrDefault(u => string.Equals(S(u["Correo"]), correo?.Trim(), StringComparison.OrdinalIgnoreCase));
        static List<long> Ids(JToken t) => t is JArray a ? a.Select(L).ToList() : new List<long>();
        static string NuevoCodigo() => Rnd.Next(100000, 999999).ToString(CultureInfo.InvariantCulture);
        static void Mail(string to, string text) => Console.WriteLine("MAIL to " + to + ": " + text);
        /// <summary>Copies body members onto a record (case-insensitive), skipping the listed ones.</summary>
        static void Merge(JObject target, JObject body, params string[] skip)
        {
            if (body == null) return;
            foreach (var p in body.Properties())
            {
                if (skip.Any(s => s.Equals(p.Name, StringComparison.OrdinalIgnoreCase))) continue;
                var existing = target.Properties().FirstOrDefault(x => x.Name.Equals(p.Name, StringComparison.OrdinalIgnoreCase));
                string name = existing?.Name ?? (char.ToUpperInvariant(p.Name[0]) + p.Name.Substring(1));
                target[name] = p.Value.DeepClone();
            }
        }

        // ---------------- token ----------------
        public (bool ok, JObject body) Token(string grant, string username, string password, string idZona)
        {
            lock (db)
            {
                if (!string.IsNullOrEmpty(grant) && grant != "password")
                    return (false, new JObject { ["error"] = "unsupported_grant_type", ["error_description"] = "Tipo de acceso no soportado." });
                var u = UsuarioPorCorreo(username);
                if (u == null || S(u["Password"]) != password)
                    return (false, new JObject { ["error"] = "invalid_grant", ["error_description"] = "El usuario o la contraseña son incorrectos." });
                var residenciales = Ids(u["Residenciales"]);
                if (residenciales.Count == 0)
                    return (false, new JObject { ["error"] = "invalid_grant", ["error_description"] = "Tu cuenta no pertenece a ningún residencial." });
                long.TryParse(idZona, out long zona);
                if (!residenciales.Contains(zona)) zona = residenciales[0];
                string token = db.NewSession(u, (int)zona);
                return (true, new JObject
                {
                    ["access_token"] = token,
                    ["token_type"] = "bearer",
                    ["expires_in"] = 86399,
                    ["userName"] = S(u["Correo"]),
                    ["idZona"] = zona
                });
            }
        }

        /// <summary>The session values the app keeps in Settings after login (UserApi GET).</summary>
        JObject TitularInfo(Ctx c)
        {
            var u = c.User;
            var z = Zona(c.IdZona) ?? new JObject();
            var etiquetas = z["Etiquetas"] as JArray ?? new JArray();
            return new JObject
            {
                ["IdUser"] = u["IdUser"],
                ["Correo"] = u["Correo"],
                ["Nombres"] = u["Nombres"],
                ["ApellidoPaterno"] = u["ApellidoPaterno"],
                ["NombreUser"] = Nombre(u),
                ["Foto"] = u["Foto"],
                ["IdTipo"] = u["IdTipo"],
                ["Roles"] = S(u["Roles"]) ?? "",
                ["Permisos"] = S(u["Permisos"]) ?? "",
                ["IsTitular"] = Bo(u["IsTitular"]),
                ["NotificacionesTitular"] = Bo(u["NotificacionesTitular"]),
                ["FirstEnterNip"] = Bo(u["FirstEnterNip"]),
                ["TieneZonas"] = Ids(u["Zonas"]).Any(id => Residencial(id) == c.IdZona),
                ["IdZona"] = c.IdZona,
                ["NombreZona"] = z["Nombre"],
                ["LogoZona"] = z["Imagen"],
                ["LatitudZona"] = S(z["Latitud"]),
                ["LongitudZona"] = S(z["Longitud"]),
                ["Etiquetas"] = etiquetas.ToString(Formatting.None),
                ["Newsletter"] = z["Newsletter"],
                ["NewsletterNombre"] = z["NewsletterNombre"],
                ["HasLimitePasesInvitados"] = Bo(z["HasLimitePasesInvitados"]),
                ["IdModalidadDuracionPasesInvitado"] = L(z["IdModalidadDuracionPasesInvitado"]),
                ["NombreCompletoPasesInvitados"] = Bo(z["NombreCompletoPasesInvitados"]),
                ["PaseInvitadosFechas"] = Bo(z["PaseInvitadosFechas"]),
                ["IncidentesTituloZona"] = z["IncidentesTituloZona"],
                ["IncidentesDescZona"] = z["IncidentesDescZona"],
                ["VelocidadMaxima"] = L(z["VelocidadMaxima"]),
                ["TelefonoEmergencia"] = z["TelefonoEmergencia"],
                ["Culture"] = c.Lang
            };
        }

        JObject ZonaOut(JObject z) => new JObject
        {
            ["IdZona"] = z["IdZona"],
            ["IdZonaPadre"] = z["IdZonaPadre"],
            ["Nombre"] = z["Nombre"],
            ["Descripcion"] = z["Descripcion"],
            ["Imagen"] = z["Imagen"],
            ["BackgroundColor"] = z["BackgroundColor"],
            ["Latitud"] = z["Latitud"],
            ["Longitud"] = z["Longitud"],
            ["Seleccionado"] = false
        };

        void Cuenta()
        {
            // ---- UserApi ----
            On("GET", "UserApi", c => R.Ok(TitularInfo(c)));
            // ---- LogOutApi: the bearer token stops working ----
            On("POST", "LogOutApi", c =>
            {
                db.EndSession(c.Http.Request.Headers["Authorization"].ToString().Substring("Bearer ".Length).Trim());
                return R.Ok(true);
            });
            On("POST", "UserApi", c =>
            {
                c.User["NotificacionesTitular"] = c.Bool("notificacionesTitular") ?? false;
                return R.Ok(1);
            });

            // ---- sign up ----
            On("POST", "NumeroAccionApi", c =>
            {
                string numero = c.Str("numeroAccion")?.Trim();
                var n = db.All("NumerosAccion").FirstOrDefault(x => string.Equals(S(x["NumeroAccion"]), numero, StringComparison.OrdinalIgnoreCase));
                if (n == null)
                    return new R { Result = new JObject { ["Codigo"] = -1, ["IdZona"] = 0 }, Error = true, Message = "El número de acción no existe, verifícalo con la administración." };
                bool conNip = !string.IsNullOrEmpty(S(n["Nip"]));
                return R.Ok(new JObject { ["Codigo"] = conNip ? 2 : 1, ["IdZona"] = n["IdZona"] });
            }, anon: true);

            On("POST", "SignUpApi", c =>
            {
                var b = c.Obj;
                if (b == null) return R.Err("Datos de registro vacíos.");
                string correo = S(c.B("Correo"))?.Trim();
                string numero = S(c.B("NumeroAccion"))?.Trim();
                if (string.IsNullOrEmpty(correo) || !correo.Contains('@')) return R.Err("El correo no es válido.");
                var n = db.All("NumerosAccion").FirstOrDefault(x => string.Equals(S(x["NumeroAccion"]), numero, StringComparison.OrdinalIgnoreCase));
                if (n == null) return R.Err("El número de acción no existe, verifícalo con la administración.");
                long idZona = L(n["IdZona"]);
                string nip = S(c.B("Nip"));
                bool conNip = !string.IsNullOrEmpty(S(n["Nip"]));
                if (conNip && nip != S(n["Nip"])) return R.Err("El NIP es incorrecto.");

                var u = UsuarioPorCorreo(correo);
                if (u != null)
                {
                    var res = Ids(u["Residenciales"]);
                    if (res.Contains(idZona)) return R.Err("El correo ya está registrado en este residencial.");
                    ((JArray)u["Residenciales"]).Add(idZona);
                    Mail(correo, "Tu cuenta quedó asociada a " + S(Zona(idZona)?["Nombre"]) + ". Entra con tu contraseña actual.");
                    return R.Ok(idZona, "MultiZona");
                }
                var titular = db.All("Usuarios").FirstOrDefault(x => string.Equals(S(x["NumeroAccion"]), numero, StringComparison.OrdinalIgnoreCase) && Bo(x["IsTitular"]));
                u = new JObject
                {
                    ["Correo"] = correo,
                    ["Nombres"] = S(c.B("Nombres")),
                    ["ApellidoPaterno"] = S(c.B("ApellidoPaterno")),
                    ["Foto"] = db.SaveFile(c.B("Foto"), BaseUrl(c)),
                    ["IdTipo"] = 2,
                    ["Roles"] = "",
                    ["Permisos"] = S(n["Permisos"]) ?? S(db.All("Usuarios").First()["Permisos"]),
                    ["IsTitular"] = titular == null,
                    ["IdTitular"] = titular?["IdUser"],
                    ["Aceptado"] = titular == null,
                    ["FechaSolicitud"] = Iso(DateTime.Now),
                    ["NotificacionesTitular"] = true,
                    ["NumeroAccion"] = numero,
                    ["Residenciales"] = new JArray(idZona),
                    ["Zonas"] = (n["Zonas"] as JArray ?? new JArray()).DeepClone(),
                    ["FirstEnterNip"] = conNip
                };
                if (conNip) u["Password"] = nip;
                else
                {
                    string codigo = NuevoCodigo();
                    u["Password"] = codigo;
                    Mail(correo, "Tu código de acceso a DradeVo es " + codigo + ". Úsalo como contraseña para entrar.");
                }
                db.Add("Usuarios", "IdUser", u);
                return R.Ok(idZona);
            }, anon: true);

            On("POST", "RecoverPasswordApi", c =>
            {
                var u = UsuarioPorCorreo(c.Str("correo"));
                if (u == null) return R.Err(c.Lang == "en" ? "The e-mail is not registered." : "El correo no está registrado.");
                string codigo = NuevoCodigo();
                u["Password"] = codigo;
                Mail(S(u["Correo"]), (c.Str("culture") == "en" ? "Your new access code is " : "Tu nuevo código de acceso es ") + codigo);
                return R.Ok(true);
            }, anon: true);

            On("POST", "ChangePasswordApi", c =>
            {
                string p = c.Str("password");
                if (string.IsNullOrWhiteSpace(p) || p.Length < 4) return R.Err("La contraseña debe tener al menos 4 caracteres.");
                c.User["Password"] = p;
                c.User["FirstEnterNip"] = false;
                return R.Ok(true);
            });

            On("POST", "DeleteUserApi", c =>
            {
                db.C("Usuarios").Remove(c.User);
                return R.Ok(true);
            });

            // ---- profile ----
            On("GET", "ProfileApi", c => R.Ok(Perfil(c.User)));
            On("POST", "ProfileApi", c =>
            {
                if (c.Obj == null) return R.Err("Datos vacíos.");
                string nombres = S(c.B("Nombres")), ap = S(c.B("ApellidoPaterno"));
                if (string.IsNullOrWhiteSpace(nombres)) return R.Err("El nombre es obligatorio.");
                c.User["Nombres"] = nombres;
                if (ap != null) c.User["ApellidoPaterno"] = ap;
                if (c.B("ApellidoMaterno") != null) c.User["ApellidoMaterno"] = c.B("ApellidoMaterno").DeepClone();
                string foto = db.SaveFile(c.B("Foto") is JValue v && v.Type == JTokenType.String && !S(v).StartsWith("http") ? v : c.B("FotoBytes"), BaseUrl(c));
                if (foto != null) c.User["Foto"] = foto;
                return R.Ok(L(c.User["IdUser"]));
            });

            // ---- linked accounts / pending requests ----
            On("GET", "CuentasAsociadasApi", c =>
                R.List(db.All("Usuarios").Where(u => L(u["IdTitular"]) == c.UserId).Select(Asociada), c));
            On("POST", "CuentasAsociadasApi", c =>
            {
                var u = Usuario(c.Long("idUser") ?? 0);
                if (u == null || L(u["IdTitular"]) != c.UserId) return R.Err("La cuenta no está asociada a ti.");
                if (c.Bool("aceptado") == true) u["Aceptado"] = true;
                else Desasociar(u, c);
                return R.Ok(1);
            });
            On("DELETE", "CuentasAsociadasApi", c =>
            {
                var u = Usuario(c.Long("idUser") ?? 0);
                if (u == null || L(u["IdTitular"]) != c.UserId) return R.Err("La cuenta no está asociada a ti.");
                Desasociar(u, c);
                return R.Ok(1);
            });

            On("GET", "SolicitudesPendientesApi", c =>
            {
                var pend = db.All("Usuarios").Where(u => L(u["IdTitular"]) == c.UserId && !Bo(u["Aceptado"])).ToList();
                // Nothing pending: the error SolicitudesPendientesViewModel shows before it closes the page.
                if (pend.Count == 0) return R.Err(c.Lang == "en" ? "There are no pending requests." : "No hay solicitudes pendientes.");
                var o = Asociada(pend[0]);
                o["Solicitudes"] = new JArray(pend.Select(Asociada));
                o["Total"] = pend.Count;
                return R.Ok(o);
            });
            On("POST", "SolicitudesPendientesApi", c =>
            {
                var u = Usuario(c.Long("idUser") ?? 0);
                if (u == null || L(u["IdTitular"]) != c.UserId) return R.Err("No hay una solicitud de ese usuario.");
                u["Aceptado"] = true;
                return R.Ok(L(u["IdUser"]));
            });
            On("DELETE", "SolicitudesPendientesApi", c =>
            {
                var u = Usuario(c.Long("idUser") ?? 0);
                if (u == null || L(u["IdTitular"]) != c.UserId) return R.Err("No hay una solicitud de ese usuario.");
                Desasociar(u, c);
                return R.Ok(L(u["IdUser"]));
            });

            // ---- residentials and zones ----
            On("GET", "ZonasUsuarioApi", c =>
            {
                if (c.Has("email"))
                {
                    var u = UsuarioPorCorreo(c.Str("email"));
                    var ids = u == null ? new List<long>() : Ids(u["Residenciales"]);
                    return R.List(ids.Select(Zona).Where(z => z != null).Select(ZonaOut), c);
                }
                var mias = Ids(c.User["Zonas"]);
                if (c.Has("idZonaPadre"))
                {
                    long padre = c.Long("idZonaPadre") ?? c.IdZona;
                    if (padre == 0) padre = c.IdZona;
                    var hijas = db.All("Zonas").Where(z => L(z["IdZonaPadre"]) == padre);
                    if (c.Bool("estado") == true || c.Bool("todas") == true) return R.List(hijas.Select(ZonaOut), c);
                    var pedidas = db.All("SolicitudesZona").Where(s => L(s["IdUser"]) == c.UserId).Select(s => L(s["IdZona"])).ToList();
                    return R.List(hijas.Where(z => !mias.Contains(L(z["IdZona"])) && !pedidas.Contains(L(z["IdZona"]))).Select(ZonaOut), c);
                }
                var lista = mias.Select(Zona).Where(z => z != null && Residencial(L(z["IdZona"])) == c.IdZona).Select(ZonaOut).ToList();
                foreach (var s in db.All("SolicitudesZona").Where(s => L(s["IdUser"]) == c.UserId))
                {
                    var z = Zona(L(s["IdZona"]));
                    if (z == null || Residencial(L(z["IdZona"])) != c.IdZona) continue;
                    var o = ZonaOut(z);
                    o["Descripcion"] = "Solicitud pendiente";
                    lista.Add(o);
                }
                return R.List(lista, c);
            });
            On("POST", "ZonasUsuarioApi", c =>
            {
                var ids = Ids(c.Body);
                if (ids.Count == 0) return R.Err("Selecciona por lo menos una zona.");
                int n = 0;
                foreach (var id in ids)
                {
                    var z = Zona(id);
                    if (z == null || Residencial(id) != c.IdZona) return R.Err("La zona " + id + " no existe en tu residencial.");
                    if (Ids(c.User["Zonas"]).Contains(id) || db.All("SolicitudesZona").Any(s => L(s["IdUser"]) == c.UserId && L(s["IdZona"]) == id)) continue;
                    db.Add("SolicitudesZona", "IdSolicitud", new JObject { ["IdUser"] = c.UserId, ["IdZona"] = id, ["Fecha"] = Iso(DateTime.Now) });
                    n++;
                }
                return R.Ok(n);
            });
            On("GET", "ZonasApi", c =>
            {
                if (c.Has("filtro"))
                {
                    string f = c.Str("filtro") ?? "";
                    return R.List(db.All("Zonas").Where(z => L(z["IdZonaPadre"]) == 0 &&
                        (S(z["Nombre"]) ?? "").Contains(f, StringComparison.OrdinalIgnoreCase)).Select(ZonaOut), c);
                }
                return R.List(db.All("Zonas").Where(z => L(z["IdZonaPadre"]) == c.IdZona).Select(ZonaOut), c);
            });
        }

        static JObject Perfil(JObject u) => new JObject
        {
            ["IdUser"] = u["IdUser"],
            ["Nombres"] = u["Nombres"],
            ["ApellidoPaterno"] = u["ApellidoPaterno"],
            ["ApellidoMaterno"] = u["ApellidoMaterno"],
            ["NombreCompleto"] = Nombre(u),
            ["Correo"] = u["Correo"],
            ["FotoUri"] = u["Foto"],
            ["NumeroAccion"] = u["NumeroAccion"]
        };

        static JObject Asociada(JObject u) => new JObject
        {
            ["IdUser"] = u["IdUser"],
            ["User"] = u["IdUser"],
            ["Nombre"] = Nombre(u),
            ["Correo"] = u["Correo"],
            ["Foto"] = u["Foto"],
            ["NumeroAccion"] = u["NumeroAccion"],
            ["Aceptado"] = Bo(u["Aceptado"]),
            ["FechaSolicitud"] = u["FechaSolicitud"]
        };

        void Desasociar(JObject u, Ctx c)
        {
            u["IdTitular"] = null;
            u["Aceptado"] = false;
            var res = u["Residenciales"] as JArray;
            var item = res?.FirstOrDefault(x => L(x) == c.IdZona);
            if (item != null) res.Remove(item);
        }
    }
}
