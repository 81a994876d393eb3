// Part of the DradeVo server stand-in: areas, schedules, reservations (events), resources, parking, assemblies.
using Newtonsoft.Json.Linq;
using static DradeVo.Api.Store;

namespace DradeVo.Api
{
    public partial class Handlers
    {
        JObject Area(long id) => db.Find("Areas", "IdArea", id);

        JObject EventoOut(JObject e, Ctx c)
        {
            var o = (JObject)e.DeepClone();
            o.Remove("FotoByteArray");
            var a = Area(L(e["IdArea"]));
            var r = db.Find("Recursos", "IdRecurso", L(e["IdRecurso"]));
            o["NombreArea"] = a?["Nombre"];
            o["HasRecurso"] = r != null;
            o["NombreRecurso"] = r?["Nombre"];
            o["TextoRecurso"] = r == null ? null : a?["TextoRecursos"];   // the caption: EventoPage shows NombreRecurso under it
            if (S(o["Foto"]) == null) o["Foto"] = a?["Imagen"];
            o["FechaInicioString"] = FechaLarga(D(e["FechaInicio"]), c.Lang);
            o["FechaFinString"] = FechaLarga(D(e["FechaFin"]), c.Lang);
            return o;
        }

        static bool Traslapa(JObject e, DateTime ini, DateTime fin) => D(e["FechaInicio"]) < fin && D(e["FechaFin"]) > ini;

        IEnumerable<JObject> AreasResidencial(Ctx c) => db.All("Areas").Where(a => EnResidencial(a, c));

        void AreasYEventos()
        {
            On("GET", "AreasApi", c =>
            {
                if (c.Has("idDia"))
                {
                    long idArea = c.Long("idArea") ?? 0, dia = c.Long("idDia") ?? 0;
                    if (Area(idArea) == null) return R.Err("El área no existe.");
                    return R.List(db.All("AreasHorario").Where(h => L(h["IdArea"]) == idArea && L(h["IdCatalogoDia"]) == dia), c);
                }
                if (c.Has("idZona"))
                {
                    long z = c.Long("idZona") ?? 0;
                    return R.List(db.All("Areas").Where(a => L(a["IdZona"]) == z || (Residencial(z) == z && Residencial(L(a["IdZona"])) == z)), c);
                }
                if (c.Has("idArea"))
                {
                    var a = Area(c.Long("idArea") ?? 0);
                    return a == null ? R.Err("El área no existe.") : R.Ok(a.DeepClone());
                }
                return R.List(AreasResidencial(c), c);
            });
            On("GET", "HorariosAreaApi", c => R.List(db.All("AreasHorario").Where(h => L(h["IdArea"]) == (c.Long("idArea") ?? 0)), c));
            On("GET", "EstacionamientoApi", c => R.List(AreasResidencial(c).Where(a => Bo(a["Estacionamiento"])), c));

            On("GET", "RecursosApi", c =>
            {
                long idArea = c.Long("idArea") ?? 0;
                var ini = Combina(c.Date("fechaInicio"), c.Str("horaInicio"));
                var fin = Combina(c.Date("fechaFin"), c.Str("horaFin"));
                var recursos = db.All("Recursos").Where(r => L(r["IdArea"]) == idArea);
                if (ini != null && fin != null)
                    recursos = recursos.Where(r => !db.All("Eventos").Any(e => L(e["IdRecurso"]) == L(r["IdRecurso"]) && Traslapa(e, ini.Value, fin.Value)));
                return R.List(recursos, c);
            });

            On("GET", "ReservacionesApi", c =>
            {
                if (c.Has("idArea"))
                {
                    long idArea = c.Long("idArea") ?? 0;
                    var ini = c.Date("fechaInicio") ?? DateTime.MinValue;
                    var fin = (c.Date("fechaFin") ?? DateTime.MaxValue.AddDays(-2)).Date.AddDays(1);
                    return R.List(db.All("Eventos").Where(e => L(e["IdArea"]) == idArea && Traslapa(e, ini, fin))
                        .OrderBy(e => D(e["FechaInicio"])).Select(e => EventoOut(e, c)), c);
                }
                return R.List(db.All("Eventos").Where(e => L(e["IdUser"]) == c.UserId)
                    .OrderByDescending(e => D(e["FechaInicio"])).Select(e => EventoOut(e, c)), c);
            });
            On("DELETE", "ReservacionesApi", c =>
            {
                long id = c.Long("idReservacion") ?? c.Long("idEvento") ?? 0;
                var e = db.Find("Eventos", "IdEvento", id);
                if (e == null || L(e["IdUser"]) != c.UserId) return R.Err("La reservación no existe.");
                if (D(e["FechaInicio"]) < DateTime.Now) return R.Err("No se puede cancelar una reservación que ya comenzó.");
                db.C("Eventos").Remove(e);
                return R.Ok(id);
            });

            On("GET", "EventosApi", c =>
            {
                if (c.Has("idEvento"))
                {
                    var e = db.Find("Eventos", "IdEvento", c.Long("idEvento") ?? 0);
                    return e == null ? R.Err("La reservación no existe.") : R.Ok(EventoOut(e, c));
                }
                if (c.Has("fecha"))
                {
                    var dia = (c.Date("fecha") ?? DateTime.Today).Date;
                    long idArea = c.Long("idArea") ?? 0;
                    return R.List(db.All("Eventos").Where(e => L(e["IdArea"]) == idArea && Traslapa(e, dia, dia.AddDays(1)))
                        .OrderBy(e => D(e["FechaInicio"])).Select(e => EventoOut(e, c)), c);
                }
                return R.List(db.All("Eventos").Where(e => EnResidencial(e, c) && D(e["FechaFin"]) >= DateTime.Today)
                    .OrderBy(e => D(e["FechaInicio"])).Select(e => EventoOut(e, c)), c);
            });
            On("POST", "EventosApi", c =>
            {
                if (c.Obj == null) return R.Err("Datos de la reservación vacíos.");
                var a = Area(L(c.B("IdArea")));
                if (a == null) return R.Err("Selecciona un área.");
                if (!Bo(a["HabilitadoEventos"])) return R.Err("El área no admite reservaciones.");
                var ini = D(c.B("FechaInicio"));
                var fin = D(c.B("FechaFin"));
                if (ini == null || fin == null || fin <= ini) return R.Err("Las fechas de la reservación no son válidas.");
                if (ini < DateTime.Now.AddMinutes(-1)) return R.Err("No se puede reservar en el pasado.");
                int lugares = (int)Math.Max(1, L(c.B("LugaresReserva")));
                var otros = db.All("Eventos").Where(e => L(e["IdArea"]) == L(a["IdArea"]) && Traslapa(e, ini.Value, fin.Value)).ToList();
                if (S(a["ModoReservacion"]) == "Lugares")
                {
                    long ocupados = otros.Sum(e => Math.Max(1, L(e["LugaresReserva"])));
                    if (ocupados + lugares > L(a["CupoMaximo"])) return R.Err("No hay lugares suficientes en ese horario.");
                }
                else if (otros.Any()) return R.Err("El horario ya está reservado.");
                long? idRecurso = LN(c.B("IdRecurso"));
                if (idRecurso > 0 && db.All("Eventos").Any(e => L(e["IdRecurso"]) == idRecurso && Traslapa(e, ini.Value, fin.Value)))
                    return R.Err("El recurso ya está reservado en ese horario.");
                var ev = new JObject
                {
                    ["IdUser"] = c.UserId,
                    ["IdArea"] = a["IdArea"],
                    ["IdZona"] = LN(c.B("IdZona")) ?? L(a["IdZona"]),
                    ["IdTipoEvento"] = LN(c.B("IdTipoEvento")) ?? 21,
                    ["Nombre"] = string.IsNullOrWhiteSpace(S(c.B("Nombre"))) ? S(a["Nombre"]) : S(c.B("Nombre")),   // the app sends no name
                    ["Descripcion"] = S(c.B("Descripcion")),
                    ["FechaInicio"] = Iso(ini.Value),
                    ["FechaFin"] = Iso(fin.Value),
                    ["LugaresReserva"] = lugares,
                    ["IdRecurso"] = idRecurso > 0 ? idRecurso : null,
                    ["Foto"] = db.SaveFile(c.B("FotoByteArray"), BaseUrl(c)),
                    ["Participantes"] = c.B("Participantes")?.DeepClone() ?? new JArray()
                };
                if (!EnResidencial(ev, c)) ev["IdZona"] = a["IdZona"];
                db.Add("Eventos", "IdEvento", ev);
                Notificar(c.UserId, "Reservación registrada", S(ev["Nombre"]) + " en " + S(a["Nombre"]) + ", " + FechaLarga(ini, "es"), ev["IdEvento"]);
                return R.Ok(L(ev["IdEvento"]));
            });

            // ---- assemblies / questionnaires ----
            On("GET", "AsambleaApi", c =>
            {
                if (c.Has("IdPreguntaCuestionario"))
                {
                    long idp = c.Long("IdPreguntaCuestionario") ?? 0;
                    var mia = db.All("Respuestas").FirstOrDefault(r => L(r["IdUser"]) == c.UserId && L(r["IdPreguntaCuestionario"]) == idp);
                    return R.List(db.All("Reactivos").Where(r => L(r["IdPreguntaCuestionario"]) == idp).Select(r =>
                    {
                        var o = (JObject)r.DeepClone();
                        o["Selected"] = mia != null && L(mia["IdReactivo"]) == L(r["IdReactivo"]);
                        return o;
                    }), c);
                }
                if (c.Has("IdCuestionario"))
                {
                    long idc = c.Long("IdCuestionario") ?? 0;
                    return R.List(db.All("Preguntas").Where(p => L(p["IdCuestionario"]) == idc).Select(p =>
                    {
                        var o = (JObject)p.DeepClone();
                        var mia = db.All("Respuestas").FirstOrDefault(r => L(r["IdUser"]) == c.UserId && L(r["IdPreguntaCuestionario"]) == L(p["IdPreguntaCuestionario"]));
                        var reactivo = mia == null ? null : db.Find("Reactivos", "IdReactivo", L(mia["IdReactivo"]));
                        o["resReactivo"] = reactivo?["ReactivoName"];
                        o["HasresRec"] = reactivo != null;
                        o["HasDesRec"] = !string.IsNullOrEmpty(S(p["Descripcion"]));
                        return o;
                    }), c);
                }
                if (c.Has("IdAsamblea"))
                {
                    long ida = c.Long("IdAsamblea") ?? 0;
                    return R.List(db.All("Cuestionarios").Where(q => L(q["IdAsamblea"]) == ida), c);
                }
                return R.List(db.All("Asambleas").Where(a => EnResidencial(a, c)).OrderByDescending(a => D(a["FechaInicio"])).Select(a =>
                {
                    var o = (JObject)a.DeepClone();
                    o["FechaInicioString"] = Fecha(D(a["FechaInicio"]));
                    o["FechaFinString"] = Fecha(D(a["FechaFin"]));
                    return o;
                }), c);
            });
            On("POST", "AsambleaApi", c =>
            {
                long idp = c.Long("idPreguntaCuestionario") ?? 0;
                var ids = Ids(c.Body);
                if (ids.Count != 1) return R.Err("Selecciona una respuesta.");
                var reactivo = db.Find("Reactivos", "IdReactivo", ids[0]);
                if (reactivo == null || L(reactivo["IdPreguntaCuestionario"]) != idp) return R.Err("La respuesta no corresponde a la pregunta.");
                foreach (var old in db.All("Respuestas").Where(r => L(r["IdUser"]) == c.UserId && L(r["IdPreguntaCuestionario"]) == idp).ToList())
                    db.C("Respuestas").Remove(old);
                db.Add("Respuestas", "IdRespuesta", new JObject { ["IdUser"] = c.UserId, ["IdPreguntaCuestionario"] = idp, ["IdReactivo"] = ids[0] });
                return R.Ok(true);
            });
        }

        static DateTime? Combina(DateTime? fecha, string hora)
        {
            if (fecha == null) return null;
            return TimeSpan.TryParse(hora ?? "", out var t) ? fecha.Value.Date.Add(t) : fecha;
        }

        void Notificar(long idUser, string titulo, string descripcion, JToken idEvento = null, string pageToOpen = null, string parameters = null)
        {
            db.Add("Notificaciones", "IdNotificacion", new JObject
            {
                ["IdUser"] = idUser,
                ["Titulo"] = titulo,
                ["Descripcion"] = descripcion,
                ["Fecha"] = Iso(DateTime.Now),
                ["IdEvento"] = idEvento,
                ["PageToOpen"] = pageToOpen,
                ["Parameters"] = parameters,
                ["Leida"] = false
            });
        }
    }
}
