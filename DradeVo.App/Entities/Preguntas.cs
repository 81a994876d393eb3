/*
 * A questionnaire question with optional media URLs and a resReactivo text.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace DradeVo.App.Entities
{
    public class Preguntas
    {
        public int IdPreguntaCuestionario { get; set; }
        public string Cuestionario { get; set; }
        public string Pregunta { get; set; }
        public string Descripcion { get; set; }
        public string UrlImagen { get; set; }
        public string UrlDocumento { get; set; }
        public string UrlSonido { get; set; }
        public string UrlVideo { get; set; }
        public string resReactivo { get; set; }

        [JsonIgnore]
        public bool HasDesRec => !string.IsNullOrWhiteSpace(Descripcion);
        [JsonIgnore]
        public bool HasresRec => !string.IsNullOrWhiteSpace(resReactivo);
    }
}
