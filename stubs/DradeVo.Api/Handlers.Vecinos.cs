// Part of the DradeVo server stand-in: incidents and their chat, hidden-defect claims, suggestions,
// notifications, announcements, services directory, emergency phones and documents.
using Newtonsoft.Json.Linq;
using static DradeVo.Api.Store;

namespace DradeVo.Api
{
    public partial class Handlers
    {
        static readonly Dictionary<long, string> EstatusIncidente = new Dictionary<long, string> { [1] = "Pendiente", [2] = "En proceso", [3] = "Atendido", [4] = "Cerrado" };

        JObject IncidenteOut(JObject i, Ctx c)
        {
            var o = (JObject)i.DeepClone();
            var fecha = D(i["FechaReporte"]);
            long est = L(i["IdEstatus"]);
            o["Estatus"] = EstatusIncidente.TryGetValue(est, out var t) ? t : "";
            o["EstatusString"] = o["Estatus"];
            o["Atendido"] = est >= 3;
            o["AllowCalificar"] = est >= 3 && i["Calificacion"]?.Type != JTokenType.Integer;
            o["Area"] = Area(L(i["IdArea"]))?["Nombre"] ?? Zona(L(i["IdZona"]))?["Nombre"];
            o["FechaReporteString"] = FechaLarga(fecha, c.Lang);
            o["FechaReporteStringShort"] = Fecha(fecha);
            o["SocioMensajesNoLeidos"] = db.All("IncidenteChat").Count(m => L(m["IdIncidente"]) == L(i["IdIncidente"]) && L(m["TipoEnvio"]) == 2 && !Bo(m["Leido"]));
            return o;
        }

        JObject ChatOut(JObject m)
        {
            var o = (JObject)m.DeepClone();
            o["ShowImage"] = !string.IsNullOrEmpty(S(m["Imagen"]));
            o["ShowArchivo"] = !string.IsNullOrEmpty(S(m["UrlAdjunto"]));
            o["ShowText"] = !string.IsNullOrEmpty(S(m["Mensaje"]));
            return o;
        }

        /// <summary>Stores the photos of an IncidenteApp body and answers their URLs.</summary>
        List<string> Fotos(Ctx c) => new[] { "FotoBytes", "Foto1Bytes", "Foto2Bytes", "Foto3Bytes", "Foto4Bytes" }
            .Select(k => db.SaveFile(c.B(k), BaseUrl(c))).Where(u => u != null).ToList();

        JObject VicioOut(JObject v, Ctx c)
        {
            var o = IncidenteOut(v, c);
            o["Atendido"] = L(v["IdEstatus"]) >= 3;
            o["ShowPropuesta"] = v["FechaCitaPropuesta"]?.Type == JTokenType.String && L(v["IdEstatusCita"]) == 1;
            o["FechaCitaPropuestaString"] = FechaLarga(D(v["FechaCitaPropuesta"]), c.Lang);
            // the app reads the appointment (proposed, then accepted) as FechaCita
            o["FechaCita"] = v["FechaCitaPropuesta"]?.Type == JTokenType.String ? v["FechaCitaPropuesta"] : v["FechaCita"];
            long cita = L(v["IdEstatusCita"]);
            o["EstatusCita"] = cita == 1 ? "Propuesta" : cita == 2 ? "Aceptada" : cita == 3 ? "Rechazada" : null;
            o["ShowBotonContestar"] = L(v["IdEstatus"]) < 4;
            return o;
        }

        JObject ComunicadoOut(JObject n, Ctx c)
        {
            var o = (JObject)n.DeepClone();
            o.Remove("Ocultos");
            o.Remove("Respuestas");
            o["Contestar"] = Bo(n["Contestar"]) && !(n["Respuestas"] as JArray ?? new JArray()).Any(r => L(r["IdUser"]) == c.UserId);
            o["FechaString"] = FechaLarga(D(n["Fecha"]), c.Lang);
            o["HasArchivo"] = !string.IsNullOrEmpty(S(n["UrlPfd"]));
            o["HasVideo"] = !string.IsNullOrEmpty(S(n["UrlVideo"]));
            o["HasAdjunto1"] = !string.IsNullOrEmpty(S(n["UrlPfd"]));
            o["HasAdjunto2"] = !string.IsNullOrEmpty(S(n["UrlPdf1"]));
            o["HasAdjunto3"] = !string.IsNullOrEmpty(S(n["UrlPdf2"]));
            var imgs = n["Images"] as JArray ?? new JArray();
            o["Images"] = new JArray(imgs.Select((x, k) => new JObject { ["Foto"] = x, ["Imagen"] = x, ["Indicador"] = (k + 1) + "/" + imgs.Count }));
            return o;
        }

        JObject NotificacionOut(JObject n, Ctx c)
        {
            var o = (JObject)n.DeepClone();
            o["FechaStr"] = FechaLarga(D(n["Fecha"]), c.Lang);
            return o;
        }

        void Vecinos()
        {
            // ---- incidents ----
            On("GET", "IncidentesApi", c =>
            {
                long? id = c.Long("idIncidente") ?? c.Long("id");
                if (id != null)
                {
                    var i = db.Find("Incidentes", "IdIncidente", id.Value);
                    return i == null || L(i["IdUser"]) != c.UserId ? R.Err("El incidente no existe.") : R.Ok(IncidenteOut(i, c));
                }
                return R.List(db.All("Incidentes").Where(i => L(i["IdUser"]) == c.UserId).OrderByDescending(i => D(i["FechaReporte"])).Select(i => IncidenteOut(i, c)), c, 10);
            });
            On("POST", "IncidentesApi", c =>
            {
                if (c.Has("calificacion"))
                {
                    var i = db.Find("Incidentes", "IdIncidente", c.Long("idIncidente") ?? 0);
                    if (i == null || L(i["IdUser"]) != c.UserId) return R.Err("El incidente no existe.");
                    // RatingView's scale: two points a star (2..10).
                    int cal = c.Int("calificacion") ?? 0;
                    if (cal < 1 || cal > 10) return R.Err("La calificación debe ser de 1 a 5 estrellas.");
                    if (L(i["IdEstatus"]) < 3) return R.Err("El incidente aún no ha sido atendido.");
                    i["Calificacion"] = cal;
                    return R.Ok(1);
                }
                if (c.Obj == null) return R.Err("Datos del incidente vacíos.");
                if (string.IsNullOrWhiteSpace(S(c.B("Descripcion")))) return R.Err("Escribe una descripción.");
                long idZona = L(c.B("IdZona"));
                if (idZona == 0 || Residencial(idZona) != c.IdZona) return R.Err("Selecciona una zona.");
                var fotos = Fotos(c);
                var inc = new JObject
                {
                    ["IdUser"] = c.UserId,
                    ["IdZona"] = idZona,
                    ["IdArea"] = LN(c.B("IdArea")),
                    ["Descripcion"] = S(c.B("Descripcion")),
                    ["Foto"] = fotos.FirstOrDefault(),
                    ["Fotos"] = new JArray(fotos),
                    ["Latitud"] = c.B("Latitud")?.DeepClone(),
                    ["Longitud"] = c.B("Longitud")?.DeepClone(),
                    ["Seguridad"] = L(c.User["IdTipo"]) == 28,
                    ["IdEstatus"] = 1,
                    ["Calificacion"] = null,
                    ["Observaciones"] = null,
                    ["FechaReporte"] = Iso(DateTime.Now)
                };
                db.Add("Incidentes", "IdIncidente", inc);
                return R.Ok(L(inc["IdIncidente"]));
            });

            On("GET", "IncidenteChatApi", c =>
            {
                long idInc = c.Long("idIncidente") ?? 0;
                var inc = db.Find("Incidentes", "IdIncidente", idInc);
                if (inc == null || L(inc["IdUser"]) != c.UserId) return R.Err("El incidente no existe.");
                var msgs = db.All("IncidenteChat").Where(m => L(m["IdIncidente"]) == idInc).ToList();
                foreach (var m in msgs.Where(m => L(m["TipoEnvio"]) == 2)) m["Leido"] = true;
                if (c.Has("idLastMessage"))
                {
                    long last = c.Long("idLastMessage") ?? 0;
                    return R.List(msgs.Where(m => L(m["Id"]) >= last).OrderBy(m => L(m["Id"])).Select(ChatOut), c);
                }
                return R.List(msgs.OrderByDescending(m => L(m["Id"])).Select(ChatOut), c, 20);
            });
            On("POST", "IncidenteChatApi", c =>
            {
                if (c.Obj == null) return R.Err("Mensaje vacío.");
                long idInc = L(c.B("IdIncidente"));
                var inc = db.Find("Incidentes", "IdIncidente", idInc);
                if (inc == null || L(inc["IdUser"]) != c.UserId) return R.Err("El incidente no existe.");
                string imagen = db.SaveFile(c.B("ImagenBytes"), BaseUrl(c));
                string texto = S(c.B("Mensaje"));
                if (string.IsNullOrWhiteSpace(texto) && imagen == null) return R.Err("Escribe un mensaje.");
                var m = new JObject
                {
                    ["IdIncidente"] = idInc,
                    ["IdUser"] = c.UserId,
                    ["Mensaje"] = texto,
                    ["Imagen"] = imagen,
                    ["UrlAdjunto"] = null,
                    ["TipoEnvio"] = 1,
                    ["UsuarioAdmin"] = Nombre(c.User),
                    ["Activo"] = true,
                    ["Leido"] = true,
                    ["Fecha"] = Iso(DateTime.Now)
                };
                db.Add("IncidenteChat", "Id", m);
                return R.Ok(ChatOut(m));
            });

            // ---- hidden-defect claims ----
            On("GET", "ViciosOcultosControllerApi", c =>
            {
                if (c.Has("idIncidente"))
                {
                    var v = db.Find("ViciosOcultos", "IdIncidente", c.Long("idIncidente") ?? 0);
                    return v == null || L(v["IdUser"]) != c.UserId ? R.Err("La garantía no existe.") : R.Ok(VicioOut(v, c));
                }
                if (c.Has("page"))
                    return R.List(db.All("ViciosOcultos").Where(v => L(v["IdUser"]) == c.UserId).OrderByDescending(v => D(v["FechaReporte"])).Select(v => VicioOut(v, c)), c, 10);
                return R.Ok(new JObject { ["ZonasCasa"] = Arr(db.All("ZonasCasa")), ["Fallas"] = Arr(db.All("Fallas")) });
            });
            On("POST", "ViciosOcultosControllerApi", c =>
            {
                if (c.Has("idEstatusCita") || c.Has("mensaje"))
                {
                    var v = db.Find("ViciosOcultos", "IdIncidente", c.Long("idIncidente") ?? 0);
                    if (v == null || L(v["IdUser"]) != c.UserId) return R.Err("La garantía no existe.");
                    if (c.Has("idEstatusCita"))
                    {
                        if (v["FechaCitaPropuesta"]?.Type != JTokenType.String) return R.Err("No hay una cita propuesta.");
                        long est = c.Long("idEstatusCita") ?? 0;
                        if (est != 2 && est != 3) return R.Err("Estatus de cita no válido (2 acepta, 3 rechaza).");
                        v["IdEstatusCita"] = est;
                        if (est == 2) { v["FechaCita"] = v["FechaCitaPropuesta"]; v["IdEstatus"] = 2; }
                        else v["FechaCitaPropuesta"] = null;
                        return R.Ok(1);
                    }
                    string msg = c.Str("mensaje");
                    if (string.IsNullOrWhiteSpace(msg)) return R.Err("Escribe un mensaje.");
                    var list = v["Mensajes"] as JArray ?? (JArray)(v["Mensajes"] = new JArray());
                    list.Add(new JObject { ["Mensaje"] = msg, ["Fecha"] = Iso(DateTime.Now), ["EsAdministracion"] = false });
                    return R.Ok(1);
                }
                if (c.Obj == null) return R.Err("Datos de la garantía vacíos.");
                if (string.IsNullOrWhiteSpace(S(c.B("ZonaCasa"))) || string.IsNullOrWhiteSpace(S(c.B("Falla")))) return R.Err("Selecciona la zona de la casa y la falla.");
                var fotos = Fotos(c);
                var vo = new JObject
                {
                    ["IdUser"] = c.UserId,
                    ["IdZona"] = LN(c.B("IdZona")) is long z && z != 0 ? z : c.IdZona,
                    ["ZonaCasa"] = S(c.B("ZonaCasa")),
                    ["Falla"] = S(c.B("Falla")),
                    ["Descripcion"] = S(c.B("Descripcion")),
                    ["Foto"] = fotos.FirstOrDefault(),
                    ["Fotos"] = new JArray(fotos),
                    ["IdEstatus"] = 1,
                    ["FechaReporte"] = Iso(DateTime.Now),
                    ["FechaCitaPropuesta"] = null,
                    ["IdEstatusCita"] = null,
                    ["Mensajes"] = new JArray()
                };
                db.Add("ViciosOcultos", "IdIncidente", vo);
                return R.Ok(L(vo["IdIncidente"]));
            });
            On("POST", "CerrarVicioOcultoApi", c =>
            {
                var v = db.Find("ViciosOcultos", "IdIncidente", L(c.B("idIncidente")));
                if (v == null || L(v["IdUser"]) != c.UserId) return R.Err("La garantía no existe.");
                long cal = L(c.B("calificacion"));
                if (cal < 1 || cal > 10) return R.Err("La calificación debe ser de 1 a 5 estrellas.");
                v["IdEstatus"] = 4;
                v["Calificacion"] = cal;
                v["Observaciones"] = S(c.B("observaciones"));
                return R.Ok(1);
            });
            On("POST", "SugerenciasApi", c =>
            {
                if (string.IsNullOrWhiteSpace(S(c.B("Descripcion")))) return R.Err("Escribe tu sugerencia.");
                var s = new JObject
                {
                    ["IdUser"] = c.UserId,
                    ["IdZona"] = LN(c.B("IdZona")) is long z && z != 0 ? z : c.IdZona,
                    ["Descripcion"] = S(c.B("Descripcion")),
                    ["Foto"] = db.SaveFile(c.B("FotoBytes"), BaseUrl(c)),
                    ["Fecha"] = Iso(DateTime.Now)
                };
                db.Add("Sugerencias", "IdSugerencia", s);
                return R.Ok(L(s["IdSugerencia"]));
            });

            // ---- notifications ----
            On("GET", "NotificacionesApi", c =>
            {
                if (c.Has("idNotificacion"))
                {
                    var n = db.Find("Notificaciones", "IdNotificacion", c.Long("idNotificacion") ?? 0);
                    if (n == null || L(n["IdUser"]) != c.UserId) return R.Err("La notificación no existe.");
                    n["Leida"] = true;
                    return R.Ok(NotificacionOut(n, c));
                }
                return R.List(db.All("Notificaciones").Where(n => L(n["IdUser"]) == c.UserId).OrderByDescending(n => D(n["Fecha"])).Select(n => NotificacionOut(n, c)), c, 10);
            });
            // The device's push token of a person, per brand (marca): a token sent again updates its row.
            On("POST", "NotificacionDeviceApi", c =>
            {
                var b = c.Body as JObject ?? new JObject();
                long marca = c.Long("marca") ?? 0;
                var d = db.All("NotificacionDevice").FirstOrDefault(x => S(x["Token"]) == S(b["Token"]) && L(x["Marca"]) == marca)
                        ?? db.Add("NotificacionDevice", "IdNotificacionDevice", new JObject { ["Token"] = b["Token"], ["Marca"] = marca });
                d["IdPersona"] = b["IdPersona"];
                d["PersonaRegistro"] = b["PersonaRegistro"];
                d["Fecha"] = Iso(DateTime.Now);
                return R.Ok(L(d["IdNotificacionDevice"]));
            });
            // A pushed notification the user opened (its IdNotificacionHistorial) is read.
            On("PUT", "NotificacionDeviceApi", c =>
            {
                var n = db.Find("Notificaciones", "IdNotificacion", c.Long("idNotificacionHistorial") ?? 0);
                if (n == null || L(n["IdUser"]) != c.UserId) return R.Err("La notificación no existe.");
                n["Leida"] = true;
                return R.Ok(NotificacionOut(n, c));
            });
            On("DELETE", "NotificacionesApi", c =>
            {
                var n = db.Find("Notificaciones", "IdNotificacion", c.Long("id") ?? c.Long("idNotificacion") ?? 0);
                if (n == null || L(n["IdUser"]) != c.UserId) return R.Err("La notificación no existe.");
                db.C("Notificaciones").Remove(n);
                return R.Ok(L(n["IdNotificacion"]));
            });

            // ---- announcements ----
            bool Visible(JObject n, Ctx c) => EnResidencial(n, c) && (L(n["IdUser"]) == 0 || L(n["IdUser"]) == c.UserId)
                                              && !Ids(n["Ocultos"]).Contains(c.UserId);
            On("GET", "ComunicadosLista", c =>
                R.List(db.All("Comunicados").Where(n => Visible(n, c)).OrderByDescending(n => D(n["Fecha"])).Select(n => ComunicadoOut(n, c)), c, 10));
            On("GET", "ComunicadosApi", c =>
            {
                var n = db.Find("Comunicados", "IdNotificacion", c.Long("idNotificacion") ?? 0);
                return n == null || !Visible(n, c) ? R.Err("El comunicado no existe.") : R.Ok(ComunicadoOut(n, c));
            });
            On("DELETE", "ComunicadosApi", c =>
            {
                var n = db.Find("Comunicados", "IdNotificacion", c.Long("idNotificacion") ?? 0);
                if (n == null || !Visible(n, c)) return R.Err("El comunicado no existe.");
                var ocultos = n["Ocultos"] as JArray ?? (JArray)(n["Ocultos"] = new JArray());
                ocultos.Add(c.UserId);
                return R.Ok(1);
            });
            On("POST", "ComunicadosApi", c =>
            {
                var n = db.Find("Comunicados", "IdNotificacion", c.Long("idNotificacion") ?? 0);
                if (n == null || !Visible(n, c)) return R.Err("El comunicado no existe.");
                if (!Bo(ComunicadoOut(n, c)["Contestar"])) return R.Err("El comunicado no tiene una propuesta por contestar.");
                var respuestas = n["Respuestas"] as JArray ?? (JArray)(n["Respuestas"] = new JArray());
                respuestas.Add(new JObject { ["IdUser"] = c.UserId, ["Aceptado"] = c.Bool("aceptado") ?? false, ["Fecha"] = Iso(DateTime.Now) });
                return R.Ok(1);
            });

            // ---- directories and documents ----
            On("GET", "ClasificacionesApi", c =>
            {
                long z = c.Long("idZona") ?? c.IdZona;
                return R.List(db.All("Clasificaciones").Where(x => Residencial(L(x["IdZona"])) == Residencial(z)), c);
            });
            On("GET", "ServiciosApi", c =>
            {
                if (c.Has("id"))
                {
                    var s = db.Find("Servicios", "IdServicio", c.Long("id") ?? 0);
                    return s == null ? R.Err("El servicio no existe.") : R.Ok(s.DeepClone());
                }
                long cl = c.Long("idClasificacion") ?? 0;
                return R.List(db.All("Servicios").Where(s => L(s["IdClasificacion"]) == cl).OrderBy(s => S(s["Servicio"])), c, 10);
            });
            On("GET", "TelefonosEmergenciasApi", c => R.List(db.All("TelefonosEmergencia").Where(t => EnResidencial(t, c)), c));
            On("GET", "DocumentosProteccionCivilApi", c =>
            {
                long tipo = c.Long("idTipoDocumento") ?? 66;
                return R.List(db.All("Documentos").Where(d => EnResidencial(d, c) && L(d["IdTipoDocumento"]) == tipo), c);
            });
            On("GET", "ReglamentosApi", c => R.List(db.All("Documentos").Where(d => EnResidencial(d, c) && L(d["IdTipoDocumento"]) == 67), c));
        }
    }
}
