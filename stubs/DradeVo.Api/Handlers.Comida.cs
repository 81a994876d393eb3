// Part of the DradeVo server stand-in: food ordering, SoftRestaurant accounts, consumption statement, access devices.
using System.Globalization;
using Newtonsoft.Json.Linq;
using static DradeVo.Api.Store;

namespace DradeVo.Api
{
    public partial class Handlers
    {
        static readonly Dictionary<long, string> EstatusPedido = new Dictionary<long, string>
        {
            [23] = "Recibido", [24] = "En preparación", [25] = "En camino", [26] = "Entregado", [27] = "Carrito"
        };

        static string Dinero(decimal d) => d.ToString("C2", CultureInfo.GetCultureInfo("es-MX"));
        static decimal M(JToken t) => t == null || t.Type == JTokenType.Null ? 0m : (decimal)t;

        JObject AlimentoOut(JObject a)
        {
            var o = (JObject)a.DeepClone();
            var menu = db.Find("Menus", "IdMenu", L(a["IdMenu"]));
            o["MenuName"] = menu?["Nombre"];
            return o;
        }

        JObject PedidoOut(JObject p)
        {
            var r = db.Find("Restaurantes", "IdRestaurant", L(p["IdRestaurant"]));
            var o = (JObject)p.DeepClone();
            o["NombreRestaurant"] = r?["Nombre"];
            o["FotoRestaurant"] = r?["Imagen"];
            long est = L(p["IdEstatus"]);
            o["Estatus"] = EstatusPedido.TryGetValue(est, out var txt) ? txt : "";
            o["SubTotalString"] = Dinero(M(p["Subtotal"]));
            o["IvaString"] = Dinero(M(p["Iva"]));
            o["TotalString"] = Dinero(M(p["Total"]));
            o["TotalPedidoString"] = Dinero(M(p["Total"]));
            foreach (JObject d in (JArray)o["Detalle"])
            {
                d["CantidadString"] = L(d["Cantidad"]) + " x";
                d["ImporteString"] = Dinero(M(d["Importe"]));
                d["ExtrasString"] = string.Join(", ", (d["Extras"] as JArray ?? new JArray()).Select(x => S(x["Alimento"])));
            }
            return o;
        }

        void Totales(JObject p)
        {
            decimal total = ((JArray)p["Detalle"]).Sum(d => M(d["Importe"]));
            decimal iva = Math.Round(total - total / 1.16m, 2);
            p["Total"] = total;
            p["Iva"] = iva;
            p["Subtotal"] = total - iva;
        }

        IEnumerable<JObject> Carrito(Ctx c) => db.All("Pedidos").Where(p => L(p["IdUser"]) == c.UserId && L(p["IdEstatus"]) == 27);

        bool EsSoftRestaurant(Ctx c) => (S(c.User["Roles"]) ?? "").Split(',').Select(x => x.Trim()).Contains("8");

        JObject CuentaSrOut(JObject a)
        {
            var o = (JObject)a.DeepClone();
            var socio = Usuario(L(a["IdUserCliente"]));
            var area = db.All("SrAreas").FirstOrDefault(x => L(x["IdArea"]) == L(a["IdArea"]));
            var mesero = db.All("SrMeseros").FirstOrDefault(x => L(x["IdMesero"]) == L(a["IdMesero"]));
            bool ok = Bo(a["AbrioCorrectamente"]);
            o["NombreSocio"] = Nombre(socio);
            o["Area"] = area?["Nombre"];
            o["Mesero"] = mesero?["Nombre"];
            o["AreaMesero"] = S(area?["Nombre"]) + " - " + S(mesero?["Nombre"]);
            o["MesaPersonas"] = "Mesa " + S(a["Mesa"]) + " / " + L(a["NumeroPersonas"]) + " personas";
            o["NombreSocioEInvitado"] = Nombre(socio) + (string.IsNullOrEmpty(S(a["NombreInvitado"])) ? "" : " / " + S(a["NombreInvitado"]));
            o["FechasString"] = FechaLarga(D(a["Fecha"]), "es");
            o["IconoAbierta"] = ok;
            o["IconoError"] = !ok && !Bo(a["Pendiente"]);
            o["IconoPendiente"] = Bo(a["Pendiente"]);
            o["Color"] = ok ? "#2E7D32" : "#C62828";
            return o;
        }

        void Comida()
        {
            On("GET", "CategoriasApi", c => R.List(db.All("Categorias"), c));
            On("GET", "RestaurantesApi", c =>
            {
                long? cat = c.Long("idCategoria");
                // 0 (PrincipalComidaPage's "Restaurantes"): every restaurant.
                return R.List(db.All("Restaurantes").Where(r => (cat ?? 0) == 0 || L(r["IdCategoria"]) == cat), c);
            });
            On("GET", "AlimentosApi", c =>
            {
                if (c.Has("idAlimento"))
                {
                    var a = db.Find("Alimentos", "IdAlimento", c.Long("idAlimento") ?? 0);
                    if (a == null) return R.Err("El platillo no existe.");
                    long idDet = c.Long("idDetallePedido") ?? 0;
                    JObject linea = idDet == 0 ? null : Carrito(c).SelectMany(p => ((JArray)p["Detalle"]).OfType<JObject>()).FirstOrDefault(d => L(d["IdDetallePedido"]) == idDet);
                    var elegidos = (linea?["Extras"] as JArray ?? new JArray()).Select(x => L(x["IdAlimento"])).ToList();
                    var o = AlimentoOut(a);
                    o["IdDetallePedido"] = idDet;
                    o["Cantidad"] = linea == null ? 1 : L(linea["Cantidad"]);
                    o["InstruccionesEspeciales"] = linea?["InstruccionesEspeciales"];
                    o["ComplementosAlimento"] = new JArray(db.All("ComplementosAlimento").Where(x => L(x["IdAlimentoPadre"]) == L(a["IdAlimento"])).Select(x =>
                    {
                        var g = (JObject)x.DeepClone();
                        foreach (JObject op in (JArray)g["Complementos"]) op["Selected"] = elegidos.Contains(L(op["IdAlimento"]));
                        return g;
                    }));
                    return R.Ok(o);
                }
                long idR = c.Long("idRestaurante") ?? c.Long("idRestaurant") ?? 0;
                return R.List(db.All("Alimentos").Where(a => L(a["IdRestaurant"]) == idR).Select(AlimentoOut), c);
            });

            On("GET", "PedidoApi", c =>
            {
                if (c.Has("estatus"))
                {
                    var est = (c.Str("estatus") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(s => long.TryParse(s.Trim(), out long v) ? v : -1).ToList();
                    return R.List(db.All("Pedidos").Where(p => L(p["IdUser"]) == c.UserId && est.Contains(L(p["IdEstatus"])))
                        .OrderByDescending(p => D(p["Fecha"])).Select(PedidoOut), c);
                }
                if (c.Has("idDetallePedido"))
                {
                    long idDet = c.Long("idDetallePedido") ?? 0;
                    foreach (var p in db.All("Pedidos").Where(p => L(p["IdUser"]) == c.UserId))
                    {
                        var d = ((JArray)p["Detalle"]).OfType<JObject>().FirstOrDefault(x => L(x["IdDetallePedido"]) == idDet);
                        if (d == null) continue;
                        var o = (JObject)d.DeepClone();
                        o["IdPedido"] = p["IdPedido"];
                        o["IdRestaurant"] = p["IdRestaurant"];
                        var a = db.Find("Alimentos", "IdAlimento", L(d["IdAlimento"]));
                        o["Nombre"] = a?["Nombre"];
                        o["Descripcion"] = a?["Descripcion"];
                        o["Imagen"] = a?["Imagen"];
                        return R.Ok(o);
                    }
                    return R.Err("El detalle del pedido no existe.");
                }
                return R.Ok(Carrito(c).Sum(p => ((JArray)p["Detalle"]).Sum(d => L(d["Cantidad"]))));
            });
            On("POST", "PedidoApi", c =>
            {
                if (c.Obj == null) return R.Err("El pedido está vacío.");
                long idR = L(c.B("IdRestaurant"));
                if (db.Find("Restaurantes", "IdRestaurant", idR) == null) return R.Err("El restaurante no existe.");
                var lineas = c.B("DetallePedido") as JArray;
                if (lineas == null || lineas.Count == 0) return R.Err("El pedido no tiene platillos.");
                var cart = Carrito(c).FirstOrDefault(p => L(p["IdRestaurant"]) == idR);
                if (cart == null)
                {
                    cart = new JObject { ["IdUser"] = c.UserId, ["IdRestaurant"] = idR, ["IdEstatus"] = 27, ["Fecha"] = Iso(DateTime.Now), ["Detalle"] = new JArray() };
                    db.Add("Pedidos", "IdPedido", cart);
                }
                bool update = c.Bool("updatePedido") == true;
                long nextDet = db.All("Pedidos").SelectMany(p => ((JArray)p["Detalle"]).Select(d => L(d["IdDetallePedido"]))).DefaultIfEmpty(0).Max() + 1;
                var detalle = (JArray)cart["Detalle"];
                foreach (JObject l in lineas.OfType<JObject>())
                {
                    var a = db.Find("Alimentos", "IdAlimento", L(Get(l, "IdAlimento")));
                    if (a == null) return R.Err("El platillo no existe.");
                    long cantidad = L(Get(l, "Cantidad"));
                    var extras = new JArray();
                    decimal precioExtras = 0;
                    foreach (JObject x in (Get(l, "Extras") as JArray ?? new JArray()).OfType<JObject>())
                    {
                        var op = db.All("ComplementosAlimento").SelectMany(g => ((JArray)g["Complementos"]).OfType<JObject>())
                            .FirstOrDefault(o => L(o["IdAlimento"]) == L(Get(x, "IdAlimento")));
                        if (op == null) continue;
                        precioExtras += M(op["PrecioUnitario"]);
                        extras.Add(new JObject { ["IdAlimento"] = op["IdAlimento"], ["Alimento"] = op["Nombre"], ["Cantidad"] = 1, ["PrecioUnitario"] = op["PrecioUnitario"], ["Importe"] = M(op["PrecioUnitario"]) * cantidad });
                    }
                    var linea = new JObject
                    {
                        ["IdAlimento"] = a["IdAlimento"],
                        ["Alimento"] = a["Nombre"],
                        ["Cantidad"] = cantidad,
                        ["PrecioUnitario"] = a["PrecioUnitario"],
                        ["Importe"] = (M(a["PrecioUnitario"]) + precioExtras) * cantidad,
                        ["InstruccionesEspeciales"] = Get(l, "InstruccionesEspeciales")?.DeepClone(),
                        ["Extras"] = extras
                    };
                    long idDet = L(Get(l, "IdDetallePedido"));
                    var existente = update ? db.All("Pedidos").Where(p => L(p["IdUser"]) == c.UserId && L(p["IdEstatus"]) == 27)
                        .SelectMany(p => ((JArray)p["Detalle"]).OfType<JObject>()).FirstOrDefault(d => L(d["IdDetallePedido"]) == idDet) : null;
                    if (existente != null)
                    {
                        var owner = (JArray)existente.Parent;
                        owner.Remove(existente);
                        var ownerPedido = (JObject)owner.Parent.Parent;
                        Totales(ownerPedido);
                        if (owner.Count == 0 && ownerPedido != cart) db.C("Pedidos").Remove(ownerPedido);
                    }
                    if (cantidad <= 0) continue;
                    linea["IdDetallePedido"] = existente != null ? idDet : nextDet++;
                    detalle.Add(linea);
                }
                if (detalle.Count == 0) { db.C("Pedidos").Remove(cart); return R.Ok(0); }
                Totales(cart);
                return R.Ok(L(cart["IdPedido"]));
            });
            On("POST", "ConfirmarPedidoApi", c =>
            {
                var items = c.Body as JArray;
                if (items == null || items.Count == 0) return R.Err("No hay pedidos que confirmar.");
                foreach (JObject i in items.OfType<JObject>())
                {
                    var p = db.Find("Pedidos", "IdPedido", L(Get(i, "IdPedido")));
                    if (p == null || L(p["IdUser"]) != c.UserId || L(p["IdEstatus"]) != 27) return R.Err("El pedido ya no está en tu carrito.");
                }
                foreach (JObject i in items.OfType<JObject>())
                {
                    var p = db.Find("Pedidos", "IdPedido", L(Get(i, "IdPedido")));
                    p["IdEstatus"] = 23;
                    p["Fecha"] = Iso(DateTime.Now);
                    p["InstruccionesEspeciales"] = Get(i, "InstruccionesEspeciales")?.DeepClone();
                    p["Orden"] = db.All("Pedidos").Select(x => L(x["Orden"])).DefaultIfEmpty(1000).Max() + 1;
                    var r = db.Find("Restaurantes", "IdRestaurant", L(p["IdRestaurant"]));
                    db.Add("Consumos", "Id", new JObject
                    {
                        ["IdUser"] = c.UserId,
                        ["Concepto"] = "Pedido " + L(p["Orden"]) + " - " + S(r?["Nombre"]),
                        ["Total"] = p["Total"],
                        ["Fecha"] = p["Fecha"]
                    });
                }
                return R.Ok(true);
            });

            // ---- consumption statement ----
            On("GET", "ConsumosApi", c =>
            {
                int anio = c.Int("anio") ?? DateTime.Today.Year, mes = c.Int("mes") ?? DateTime.Today.Month;
                return R.List(db.All("Consumos").Where(x => L(x["IdUser"]) == c.UserId && D(x["Fecha"])?.Year == anio && D(x["Fecha"])?.Month == mes)
                    .OrderByDescending(x => D(x["Fecha"])).Select(x =>
                    {
                        var o = (JObject)x.DeepClone();
                        o["FechaString"] = Fecha(D(x["Fecha"]));
                        o["TotalString"] = Dinero(M(x["Total"]));
                        return o;
                    }), c, 10);
            });
            On("GET", "ListaTotalMes", c =>
            {
                var es = CultureInfo.GetCultureInfo(c.Lang == "en" ? "en-US" : "es-MX");
                return R.List(db.All("Consumos").Where(x => L(x["IdUser"]) == c.UserId && D(x["Fecha"]) != null)
                    .GroupBy(x => new { D(x["Fecha"]).Value.Year, D(x["Fecha"]).Value.Month })
                    .OrderByDescending(g => g.Key.Year).ThenByDescending(g => g.Key.Month)
                    .Select(g => (JToken)new JObject
                    {
                        ["Mes"] = g.Key.Month,
                        ["Anio"] = g.Key.Year,
                        ["Total"] = g.Sum(x => M(x["Total"])),
                        ["FechaString"] = es.TextInfo.ToTitleCase(new DateTime(g.Key.Year, g.Key.Month, 1).ToString("MMMM yyyy", es))
                    }), c);
            });

            // ---- SoftRestaurant ----
            On("POST", "SoftRestaurantQrApi", c =>
            {
                if (!EsSoftRestaurant(c)) return R.Err("Tu usuario no es de SoftRestaurant.");
                if (c.Has("code"))
                {
                    string code = c.Str("code")?.Trim();
                    if (string.IsNullOrEmpty(code)) return R.Err("Código vacío.");
                    JObject socio = null;
                    string invitado = null;
                    var cod = db.All("Codigos").FirstOrDefault(x => S(x["Hash"]) == code);
                    if (cod != null)
                    {
                        if (D(cod["Expira"]) < DateTime.Now) return R.Err("El código ya expiró.");
                        socio = Usuario(L(cod["IdUser"]));
                    }
                    var pase = db.All("PasesInvitado").FirstOrDefault(x => S(x["Hash"]) == code);
                    if (pase != null)
                    {
                        if (PaseExpirado(pase)) return R.Err("El pase ya expiró.");
                        socio = Usuario(L(pase["IdUser"]));
                        invitado = (S(pase["NombreInvitado"]) + " " + S(pase["ApellidoPInvitado"])).Trim();
                    }
                    if (socio == null) return R.Err("El código no es válido.");
                    return R.Ok(new JObject
                    {
                        ["IdClienteSoftRestaurant"] = L(socio["IdClienteSoftRestaurant"]) != 0 ? socio["IdClienteSoftRestaurant"] : socio["IdUser"],
                        ["IdUser"] = socio["IdUser"],
                        ["User"] = Nombre(socio),
                        ["Invitado"] = invitado,
                        ["EsInvitado"] = invitado != null
                    });
                }
                if (c.Obj == null) return R.Err("Datos de la cuenta vacíos.");
                long idCliente = L(c.B("IdCliente"));
                var cliente = db.All("Usuarios").FirstOrDefault(u => L(u["IdClienteSoftRestaurant"]) == idCliente) ?? Usuario(idCliente);
                if (cliente == null) return R.Err("El socio no existe.");
                if (string.IsNullOrWhiteSpace(S(c.B("Mesa")))) return R.Err("Escribe la mesa.");
                if (L(c.B("NumeroPersonas")) <= 0) return R.Err("Escribe el número de personas.");
                foreach (var (k, coll, id) in new[] { ("IdArea", "SrAreas", "IdArea"), ("IdEstacion", "SrEstaciones", "IdEstacion"), ("IdMesero", "SrMeseros", "IdMesero") })
                    if (!db.All(coll).Any(x => L(x[id]) == L(c.B(k)))) return R.Err("Selecciona " + k.Substring(2).ToLowerInvariant() + ".");
                var cuenta = new JObject
                {
                    ["IdUserStaff"] = c.UserId,
                    ["IdUserCliente"] = cliente["IdUser"],
                    ["IdCliente"] = S(c.B("IdCliente")),
                    ["Mesa"] = S(c.B("Mesa")),
                    ["NumeroPersonas"] = L(c.B("NumeroPersonas")),
                    ["IdArea"] = L(c.B("IdArea")),
                    ["IdEstacion"] = L(c.B("IdEstacion")),
                    ["IdMesero"] = L(c.B("IdMesero")),
                    ["NombreInvitado"] = S(c.B("NombreInvitado")),
                    ["Fecha"] = Iso(DateTime.Now),
                    ["AbrioCorrectamente"] = true,
                    ["Pendiente"] = false
                };
                db.Add("CuentasSoftRestaurant", "Id", cuenta);
                return R.Ok(L(cuenta["Id"]));
            });
            On("GET", "SoftRestaurantQrApi", c =>
            {
                if (!EsSoftRestaurant(c)) return R.Err("Tu usuario no es de SoftRestaurant.");
                var ultima = db.All("CuentasSoftRestaurant").Where(x => L(x["IdUserStaff"]) == c.UserId).OrderByDescending(x => D(x["Fecha"])).FirstOrDefault();
                long? Pre(string coll, string key) =>
                    ultima == null ? null : db.All(coll).Where(x => L(x[key]) == L(ultima[key])).Select(x => (long?)L(x["Id"])).FirstOrDefault();
                return R.Ok(new JObject
                {
                    ["Areas"] = Arr(db.All("SrAreas")),
                    ["Estaciones"] = Arr(db.All("SrEstaciones")),
                    ["Meseros"] = Arr(db.All("SrMeseros")),
                    ["PreSelectedArea"] = Pre("SrAreas", "IdArea"),
                    ["PreSelectedEstacion"] = Pre("SrEstaciones", "IdEstacion"),
                    ["PreSelectedMesero"] = Pre("SrMeseros", "IdMesero")
                });
            });
            On("GET", "SoftRestaurantCuentasApi", c =>
                R.List(db.All("CuentasSoftRestaurant").Where(x => L(x["IdUserStaff"]) == c.UserId || L(x["IdUserCliente"]) == c.UserId)
                    .OrderByDescending(x => D(x["Fecha"])).Select(CuentaSrOut), c));
            On("POST", "SoftRestaurantCuentasApi", c =>
            {
                var cta = db.Find("CuentasSoftRestaurant", "Id", c.Long("idCuenta") ?? 0);
                if (cta == null || L(cta["IdUserStaff"]) != c.UserId) return R.Err("No se encontró la cuenta.");
                cta["AbrioCorrectamente"] = true;
                cta["Pendiente"] = false;
                cta["Reenvios"] = L(cta["Reenvios"]) + 1;
                return R.Ok(1);
            });
            On("PUT", "SoftRestaurantCuentasApi", c =>
            {
                var area = Area(c.Long("idArea") ?? 0);
                if (area == null) return R.Err("El área no existe.");
                long idSr = L(area["IdAreaSoftRestaurant"]);
                if (idSr == 0) return R.Err("El área no tiene servicio de restaurante.");
                if (db.All("CuentasSoftRestaurant").Any(x => L(x["IdUserCliente"]) == c.UserId && L(x["IdArea"]) == idSr && Bo(x["Pendiente"])))
                    return R.Err("Ya tienes una solicitud de cuenta abierta en esta área.");
                // the residential's restaurant staff (role 8) receives the request
                var staff = db.All("Usuarios").FirstOrDefault(u => (S(u["Roles"]) ?? "").Split(',').Contains("8") && Ids(u["Residenciales"]).Contains(c.IdZona));
                var cuenta = new JObject
                {
                    ["IdUserStaff"] = staff?["IdUser"] ?? 0,
                    ["IdUserCliente"] = c.UserId,
                    ["IdCliente"] = L(c.User["IdClienteSoftRestaurant"]) != 0 ? c.User["IdClienteSoftRestaurant"] : c.User["IdUser"],
                    ["IdArea"] = idSr,
                    ["Mesa"] = "",
                    ["NumeroPersonas"] = 1,
                    ["Fecha"] = Iso(DateTime.Now),
                    ["AbrioCorrectamente"] = false,
                    ["Pendiente"] = true
                };
                db.Add("CuentasSoftRestaurant", "Id", cuenta);
                return R.Ok(L(cuenta["Id"]));
            });

            // ---- access devices ----
            On("GET", "HardwareApi", c => R.List(db.All("Hardware").Where(h => EnResidencial(h, c)), c));
            On("POST", "HardwareApi", c =>
            {
                var h = db.Find("Hardware", "IdHardware", c.Long("idHardware") ?? 0);
                if (h == null || !EnResidencial(h, c)) return R.Err("El dispositivo no existe.");
                bool? estado = c.Bool("estado");
                if (estado == null) return R.Err("Falta el estado.");
                h["Estado"] = estado.Value;
                return R.Ok(1);
            });
        }
    }
}
