// Part of the DradeVo server stand-in: exit/access codes, guest passes, visits, staff/pets/objects registry,
// authorised accesses and their service catalogue.
using Newtonsoft.Json.Linq;
using static DradeVo.Api.Store;

namespace DradeVo.Api
{
    public partial class Handlers
    {
        static readonly string[] Bytes = { "Foto_1", "Foto_2", "Foto_3", "Foto_4", "ArchivoFile", "FotoBytes", "FotoByteArray" };

        static bool PaseExpirado(JObject p) => ((D(p["FechaFin"]) ?? D(p["Fecha"])) ?? DateTime.MinValue).Date < DateTime.Today;

        static string NuevoHash() => "DV" + Guid.NewGuid().ToString("N").Substring(0, 12).ToUpperInvariant();

        JObject PaseOut(JObject p)
        {
            var o = (JObject)p.DeepClone();
            var ini = D(p["Fecha"]);
            var fin = D(p["FechaFin"]);
            o["Expirado"] = PaseExpirado(p);
            o["FechasString"] = fin == null || fin.Value.Date == ini?.Date ? Fecha(ini) : Fecha(ini) + " - " + Fecha(fin);
            o["AreaDestino"] = Area(L(p["IdAreaDestino"]))?["Nombre"];
            return o;
        }

        JObject PasesRestantes(Ctx c)
        {
            var z = Zona(c.IdZona);
            long modalidad = L(z?["IdModalidadPases"]);
            long limite = L(z?["LimitePasesInvitados"]);
            var hoy = DateTime.Today;
            long usados = db.All("PasesInvitado").Where(p => L(p["IdUser"]) == c.UserId && L(p["IdTipoPaseInvitadoo"]) == 148)
                .SelectMany(p => Usos(p, Bo(z?["PaseInvitadosFechas"]))).Where(u => D(u["Fecha"]) is DateTime f && f.Year == hoy.Year && (modalidad == 138 || f.Month == hoy.Month))
                .Sum(u => L(u["Pases"]));
            return new JObject { ["Restantes"] = Math.Max(0, limite - usados), ["idModalidad"] = modalidad };
        }

        /// <summary>The passes a pass has used (date, count): when made, one per day of it with PaseInvitadosFechas, else one
        /// (as the app tells the resident); then one per renewal (as PaseInvitadoViewModel tells), kept in "Usos".</summary>
        IEnumerable<JObject> Usos(JObject p, bool porDia)
        {
            if (p["Usos"] is JArray usos) return usos.OfType<JObject>();
            long dias = porDia ? (long)((D(p["FechaFin"]) ?? D(p["Fecha"]) ?? DateTime.Today).Date - (D(p["Fecha"]) ?? DateTime.Today).Date).TotalDays + 1 : 1;
            return new[] { new JObject { ["Fecha"] = p["FechaCreacion"], ["Pases"] = dias } };
        }

        /// <summary>Checks and applies the dates of a pass (new or renewed). Returns an error text or null.</summary>
        static string FechasPase(JObject pase, DateTime? ini, DateTime? fin, bool mismoDia)
        {
            if (ini == null) return "Selecciona la fecha del pase.";
            if (ini.Value.Date < DateTime.Today) return "La fecha del pase no puede ser anterior a hoy.";
            if (mismoDia || fin == null) fin = ini;
            else if (fin.Value.Date < ini.Value.Date) return "La fecha final debe ser posterior a la inicial.";
            else if ((fin.Value.Date - ini.Value.Date).TotalDays > 10) return "El pase puede durar como máximo 10 días.";
            pase["Fecha"] = Iso(ini.Value.Date);
            pase["FechaFin"] = Iso(fin.Value.Date);
            return null;
        }

        JObject RegistroOut(JObject r)
        {
            var o = (JObject)r.DeepClone();
            foreach (var b in Bytes) o.Remove(b);
            long est = LN(r["IdCatEstatusPersonal"]) ?? 1;
            o["NombreEstatus"] = est == 3 ? "Baja definitiva" : est == 2 ? "Baja temporal" : "Activo";
            o["ColorEstatus"] = est == 1 ? "#2E7D32" : "#C62828";
            for (int i = 1; i <= 4; i++) o["HasImage" + i] = !string.IsNullOrEmpty(S(r["Foto" + i]));
            o["HasPortador"] = !string.IsNullOrEmpty(S(r["NombrePortador"]));
            var portador = db.Find("RegistrosUser", "IdRegistro", L(r["IdRegistroPortador"]));
            if (portador != null) o["NombrePortador"] = portador["Nombre"];
            return o;
        }

        JObject AccesoOut(JObject a)
        {
            var o = (JObject)a.DeepClone();
            var tipo = db.Find("TiposServicio", "Id", L(a["IdTipo"]));
            var prov = db.Find("Proveedores", "Id", L(a["IdTipoProveedor"]));
            var u = Usuario(L(a["IdUser"]));
            o["TipoAcceso"] = tipo?["Nombre"];
            o["TipoProveedor"] = prov?["Nombre"] ?? a["OtroTipoProveedor"];
            o["NombreCompleto"] = Nombre(u);
            o["Estatus"] = D(a["FechaCreacion"]) is DateTime f && f.AddHours(48) >= DateTime.Now ? "Vigente" : "Vencido";
            return o;
        }

        JObject MiRegistro(Ctx c, long id)
        {
            var r = db.Find("RegistrosUser", "IdRegistro", id);
            return r != null && L(r["IdUser"]) == c.UserId ? r : null;
        }

        void Accesos()
        {
            // ---- QR codes ----
            R NuevoCodigo(Ctx c, string tipo)
            {
                var cod = new JObject
                {
                    ["IdUser"] = c.UserId,
                    ["Tipo"] = tipo,
                    ["Hash"] = NuevoHash(),
                    ["Fecha"] = Iso(DateTime.Now),
                    ["Expira"] = Iso(DateTime.Now.AddMinutes(2))
                };
                db.Add("Codigos", "IdCodigo", cod);
                var o = (JObject)cod.DeepClone();
                o["FechaExpiracion"] = cod["Expira"];
                return R.Ok(o);
            }
            On("GET", "CodigoAccesoApi", c => NuevoCodigo(c, "ParaMi"));
            On("GET", "PaseSalidaApi", c => NuevoCodigo(c, c.Bool("invitado") == true ? "Invitado" : "Uber"));

            // ---- visits (guard) ----
            JObject VisitaOut(JObject v)
            {
                var o = (JObject)v.DeepClone();
                var res = Usuario(L(v["Id"]));
                o["NombreCompleto"] = Nombre(res);
                o["Nombre"] = Nombre(res);
                o["Acceso"] = db.Find("CatAccesos", "IdAcceso", L(v["IdAcceso"]))?["Nombre"];
                return o;
            }
            On("GET", "VisitasApi", c =>
            {
                if (c.Has("idVisita"))
                {
                    var v = db.Find("Visitas", "IdVisita", c.Long("idVisita") ?? 0);
                    return v == null || !EnResidencial(v, c) ? R.Err("La visita no existe.") : R.Ok(VisitaOut(v));
                }
                var ini = c.Date("inicio") ?? DateTime.MinValue;
                var fin = (c.Date("fin") ?? DateTime.Today).Date.AddDays(1);
                long res = c.Long("residente") ?? 0;
                long? acceso = c.Long("Acceso");
                bool Contiene(JObject v, string campo, string key) =>
                    string.IsNullOrWhiteSpace(c.Str(key)) || (S(v[campo]) ?? "").Contains(c.Str(key).Trim(), StringComparison.OrdinalIgnoreCase);
                var lista = db.All("Visitas").Where(v => EnResidencial(v, c) && D(v["FechaEntrada"]) >= ini && D(v["FechaEntrada"]) < fin
                    && (res == 0 || L(v["Id"]) == res) && (acceso == null || acceso == 0 || L(v["IdAcceso"]) == acceso)
                    && Contiene(v, "PersonaVisita", "visitante") && Contiene(v, "Marca", "Marca") && Contiene(v, "Color", "Color")
                    && Contiene(v, "Placa", "Placa") && Contiene(v, "Tarjeton", "Tarjeton"));
                return R.List(lista.OrderByDescending(v => D(v["FechaEntrada"])).Select(VisitaOut), c);
            });
            On("GET", "ResidenteApi", c =>
            {
                string p = c.Str("prefix") ?? "";
                return R.List(db.All("Usuarios").Where(u => L(u["IdTipo"]) == 2 && Ids(u["Residenciales"]).Contains(c.IdZona)
                        && Nombre(u).Contains(p, StringComparison.OrdinalIgnoreCase))
                    .OrderBy(Nombre).Select(u => (JToken)new JObject { ["Id"] = u["IdUser"], ["NombreCompleto"] = Nombre(u) }), c);
            });

            // ---- guest passes ----
            On("GET", "PaseInvitadoListaApi", c =>
            {
                long tipo = c.Long("idTipoPaseInvitado") ?? 148;
                return R.List(db.All("PasesInvitado").Where(p => L(p["IdUser"]) == c.UserId && L(p["IdTipoPaseInvitadoo"]) == tipo)
                    .OrderByDescending(p => Bo(p["Favorito"])).ThenByDescending(p => D(p["Fecha"])).Select(PaseOut), c);
            });
            On("GET", "PaseInvitadoApi", c =>
            {
                if (c.Has("id"))
                {
                    var p = db.Find("PasesInvitado", "IdPaseInvitado", c.Long("id") ?? 0);
                    return p == null || L(p["IdUser"]) != c.UserId ? R.Err("El pase no existe.") : R.Ok(PaseOut(p));
                }
                return R.List(db.All("PasesInvitado").Where(p => L(p["IdUser"]) == c.UserId).OrderByDescending(p => D(p["Fecha"])).Select(PaseOut), c);
            });
            On("POST", "PaseInvitadoApi", c =>
            {
                if (c.Has("idPaseInvitado"))
                {
                    var p = db.Find("PasesInvitado", "IdPaseInvitado", c.Long("idPaseInvitado") ?? 0);
                    if (p == null || L(p["IdUser"]) != c.UserId) return R.Err("El pase no existe.");
                    if (c.Has("favorito"))
                    {
                        p["Favorito"] = c.Bool("favorito") ?? false;
                        return R.Ok(1);
                    }
                    if (c.Obj == null) return R.Err("Faltan las fechas de renovación.");
                    var usos = new JArray(Usos(p, Bo(Zona(c.IdZona)?["PaseInvitadosFechas"])));
                    // "Same day" renews the pass for today.
                    var err = FechasPase(p, Bo(c.B("MismoDia")) ? DateTime.Today : D(c.B("Fecha")), D(c.B("FechaFin")), Bo(c.B("MismoDia")));
                    if (err != null) return R.Err(err);
                    usos.Add(new JObject { ["Fecha"] = Iso(DateTime.Now), ["Pases"] = 1 });
                    p["Usos"] = usos;
                    p["Hash"] = NuevoHash();
                    p["FechaCreacion"] = Iso(DateTime.Now);
                    return R.Ok(1);
                }
                if (c.Obj == null) return R.Err("Datos del pase vacíos.");
                if (string.IsNullOrWhiteSpace(S(c.B("NombreInvitado")))) return R.Err("Escribe el nombre del invitado.");
                long tipo = LN(c.B("IdTipoPaseInvitadoo")) is long t && t != 0 ? t : 148;
                // With no passes left the app has warned the resident that this one has a cost.
                var pase = new JObject();
                Merge(pase, c.Obj, Bytes.Concat(new[] { "IdPaseInvitado", "IdUser", "Fecha", "FechaFin", "Expirado", "Favorito" }).ToArray());
                var e = FechasPase(pase, D(c.B("Fecha")), D(c.B("FechaFin")), false);
                if (e != null) return R.Err(e);
                pase["IdUser"] = c.UserId;
                pase["IdZona"] = c.IdZona;
                pase["IdTipoPaseInvitadoo"] = tipo;
                pase["Favorito"] = false;
                pase["Hash"] = NuevoHash();
                pase["FechaCreacion"] = Iso(DateTime.Now);
                db.Add("PasesInvitado", "IdPaseInvitado", pase);
                string correo = S(pase["Correo"]);
                if (!string.IsNullOrWhiteSpace(correo))
                    Mail(correo, Nombre(c.User) + " te invitó a " + S(Zona(c.IdZona)?["Nombre"]) + " el " + Fecha(D(pase["Fecha"])) + ". Tu código de acceso es " + S(pase["Hash"]));
                return R.Ok(L(pase["IdPaseInvitado"]));
            });
            On("DELETE", "PaseInvitadoApi", c =>
            {
                var p = db.Find("PasesInvitado", "IdPaseInvitado", c.Long("id") ?? 0);
                if (p == null || L(p["IdUser"]) != c.UserId) return R.Err("El pase no existe.");
                db.C("PasesInvitado").Remove(p);
                return R.Ok(L(p["IdPaseInvitado"]));
            });
            On("GET", "TitularesApi", c => R.Ok(PasesRestantes(c)));

            // ---- staff (40), pets (41), objects (42) ----
            On("GET", "RegistrosUserApi", c =>
            {
                if (c.Has("idRegistro"))
                {
                    var r = MiRegistro(c, c.Long("idRegistro") ?? 0);
                    return r == null ? R.Err("El registro no existe.") : R.Ok(RegistroOut(r));
                }
                long tipo = c.Long("idTipoRegistro") ?? 0;
                // The staff list (40) also holds the providers the administration registered for the resident (146).
                return R.List(db.All("RegistrosUser").Where(r => L(r["IdUser"]) == c.UserId && (L(r["IdTipoRegistro"]) == tipo || tipo == 40 && L(r["IdTipoRegistro"]) == 146))
                    .OrderBy(r => S(r["Nombre"])).Select(RegistroOut), c);
            });
            On("POST", "RegistrosUserApi", c =>
            {
                if (c.Obj == null) return R.Err("Datos vacíos.");
                if (string.IsNullOrWhiteSpace(S(c.B("Nombre")))) return R.Err("Escribe el nombre.");
                long id = L(c.B("IdRegistro"));
                JObject r;
                if (id > 0)
                {
                    r = MiRegistro(c, id);
                    if (r == null) return R.Err("El registro no existe.");
                    if (r["IsEditable"]?.Type == JTokenType.Boolean && !Bo(r["IsEditable"])) return R.Err("El registro no se puede editar.");
                }
                else
                {
                    long tipo = L(c.B("IdTipoRegistro"));
                    if (tipo < 40 || tipo > 42) return R.Err("Tipo de registro no válido.");
                    r = new JObject { ["IdUser"] = c.UserId, ["IdCatEstatusPersonal"] = 1, ["IsEditable"] = true, ["FechaRegistro"] = Iso(DateTime.Now) };
                    db.Add("RegistrosUser", "IdRegistro", r);
                }
                Merge(r, c.Obj, Bytes.Concat(new[] { "IdRegistro", "IdUser", "IdCatEstatusPersonal", "Foto1", "Foto2", "Foto3", "Foto4", "UrlCertificado", "NombreEstatus", "ColorEstatus", "IsEditable" }).ToArray());
                for (int i = 1; i <= 4; i++)
                {
                    string url = db.SaveFile(c.B("Foto_" + i), BaseUrl(c));
                    if (url != null) r["Foto" + i] = url;
                }
                string cert = db.SaveFile(c.B("ArchivoFile"), BaseUrl(c), "pdf");
                if (cert != null) r["UrlCertificado"] = cert;
                return R.Ok(L(r["IdRegistro"]));
            });
            On("DELETE", "RegistrosUserApi", c =>
            {
                var r = MiRegistro(c, c.Long("idRegistro") ?? 0);
                if (r == null) return R.Err("El registro no existe.");
                db.C("RegistrosUser").Remove(r);
                foreach (var o in db.All("RegistrosUser").Where(o => L(o["IdRegistroPortador"]) == L(r["IdRegistro"]))) o["IdRegistroPortador"] = null;
                return R.Ok(L(r["IdRegistro"]));
            });
            R Baja(Ctx c, int estatus)
            {
                var r = MiRegistro(c, L(c.B("IdRegistro")));
                if (r == null) return R.Err("El registro no existe.");
                if (string.IsNullOrWhiteSpace(S(c.B("Motivo")))) return R.Err("Escribe el motivo.");
                r["IdCatEstatusPersonal"] = estatus;
                r["MotivoBaja"] = S(c.B("Motivo"));
                string doc = db.SaveFile(c.B("ArchivoFile"), BaseUrl(c), "pdf");
                if (doc != null) r["UrlDocumentoBaja"] = doc;
                return R.Ok(1);
            }
            On("PUT", "RegistrosUserApi", c => Baja(c, 3));
            On("PUT", "PersonasApi", c => Baja(c, 2));
            On("POST", "ActivarPersonalApi", c =>
            {
                var r = MiRegistro(c, L(c.B("idRegistro")));
                if (r == null) return R.Err("El registro no existe.");
                if (L(r["IdCatEstatusPersonal"]) == 3) return R.Err("El personal tiene baja definitiva.");
                r["IdCatEstatusPersonal"] = 1;
                return R.Ok(1);
            });
            On("GET", "HorarioUserApi", c =>
            {
                var r = MiRegistro(c, c.Long("idRegistro") ?? 0);
                return r == null ? R.Err("El registro no existe.") : R.Ok(RegistroOut(r));
            });
            On("POST", "HorarioUserApi", c =>
            {
                var r = MiRegistro(c, L(c.B("IdRegistro")));
                if (r == null) return R.Err("El registro no existe.");
                foreach (var dia in new[] { "Lunes", "Martes", "Miercoles", "Jueves", "Viernes", "Sabado", "Domingo" })
                {
                    bool trabaja = Bo(c.B("Trabajo" + dia));
                    var ini = T(c.B("HoraInicio" + dia));
                    var fin = T(c.B("HoraFin" + dia));
                    if (trabaja && (ini == null || fin == null || fin <= ini)) return R.Err("Revisa el horario del " + dia.ToLowerInvariant() + ".");
                    r["Trabajo" + dia] = trabaja;
                    r["HoraInicio" + dia] = c.B("HoraInicio" + dia)?.DeepClone();
                    r["HoraFin" + dia] = c.B("HoraFin" + dia)?.DeepClone();
                }
                if (c.B("NotificacionPersonal") != null) r["NotificacionPersonal"] = Bo(c.B("NotificacionPersonal"));
                return R.Ok(1);
            });

            // ---- authorised accesses (48 h) ----
            On("GET", "AccesosAutorizadosApi", c =>
            {
                if (c.Has("idAcceso") || c.Has("id"))
                {
                    var a = db.Find("AccesosAutorizados", "Id", c.Long("idAcceso") ?? c.Long("id") ?? 0);
                    return a == null || L(a["IdUser"]) != c.UserId ? R.Err("El acceso no existe.") : R.Ok(AccesoOut(a));
                }
                return R.List(db.All("AccesosAutorizados").Where(a => L(a["IdUser"]) == c.UserId).OrderByDescending(a => D(a["FechaCreacion"])).Select(AccesoOut), c, 10);
            });
            On("POST", "AccesosAutorizadosApi", c =>
            {
                if (c.Obj == null) return R.Err("Datos vacíos.");
                if (db.Find("TiposServicio", "Id", L(c.B("IdTipo"))) == null) return R.Err("Seleccione un servicio.");
                long? prov = LN(c.B("IdTipoProveedor"));
                if ((prov == null || db.Find("Proveedores", "Id", prov.Value) == null) && string.IsNullOrWhiteSpace(S(c.B("OtroTipoProveedor"))))
                    return R.Err("Seleccione un proveedor.");
                if (string.IsNullOrWhiteSpace(S(c.B("Descripcion")))) return R.Err("Ingrese una descripción.");
                var a = new JObject();
                Merge(a, c.Obj, "Id", "IdUser", "Foto", "FechaCreacion", "Estatus");
                a["IdUser"] = c.UserId;
                a["IdZona"] = c.IdZona;
                a["Foto"] = db.SaveFile(c.B("Foto"), BaseUrl(c));
                a["FechaCreacion"] = Iso(DateTime.Now);
                db.Add("AccesosAutorizados", "Id", a);
                return R.Ok(L(a["Id"]));
            });
            On("DELETE", "AccesosAutorizadosApi", c =>
            {
                var a = db.Find("AccesosAutorizados", "Id", c.Long("id") ?? c.Long("idAcceso") ?? 0);
                if (a == null || L(a["IdUser"]) != c.UserId) return R.Err("El acceso no existe.");
                db.C("AccesosAutorizados").Remove(a);
                return R.Ok(L(a["Id"]));
            });
            On("GET", "TipoServicioApi", c =>
            {
                if (c.Has("idTipo")) return R.List(db.All("Proveedores").Where(p => L(p["IdTipo"]) == (c.Long("idTipo") ?? 0)), c);
                return R.List(db.All("TiposServicio"), c);
            });
        }
    }
}
