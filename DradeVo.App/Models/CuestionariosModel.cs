/*
 * Navigates the questionnaires of an assembly and submits answers, all through the AsambleaApi
 * controller. That controller also serves the plain assembly list. The three GetAsync overloads
 * differ only in which ids they send, so the server picks what to return from the parameter names.
 * With one id it returns questionnaires, with two their questions, and with three a question's
 * options. Each step needs ids obtained from the one before it.
 */
using System.Collections.Generic;
using DradeVo.App.Entities;
using DradeVo.App;

namespace DradeVo.App.Models
{
    public class CuestionariosModel
    {
        const string ApiControllerName = "AsambleaApi";

        /// <summary>
        /// Sends only IdAsamblea and returns the questionnaires of that assembly.
        /// </summary>
        public async System.Threading.Tasks.Task<RootObject<List<Cuestionario>>> GetAsync(int IdAsamblea)
        {
            ModelBase<List<Cuestionario>> model = new ModelBase<List<Cuestionario>>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("IdAsamblea", IdAsamblea);
            return await model.GetAsync(parameteres);
        }

        /// <summary>
        /// Sends the questionnaire id together with the assembly id and returns that
        /// questionnaire's questions.
        /// </summary>
        public async System.Threading.Tasks.Task<RootObject<List<Preguntas>>> GetAsync(int IdCuestionario, int IdAsamblea)
        {
            ModelBase<List<Preguntas>> model = new ModelBase<List<Preguntas>>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("IdCuestionario", IdCuestionario);
            parameteres.Add("IdAsamblea", IdAsamblea);
            return await model.GetAsync(parameteres);
        }

        /// <summary>
        /// Sends the question, assembly and questionnaire ids and returns the selectable options
        /// for that question.
        /// </summary>
        public async System.Threading.Tasks.Task<RootObject<List<Reactivos>>> GetAsync(int IdPreguntaCuestionario, int IdAsamblea, int IdCuestionario)
        {
            ModelBase<List<Reactivos>> model = new ModelBase<List<Reactivos>>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("IdPreguntaCuestionario", IdPreguntaCuestionario);
            parameteres.Add("IdAsamblea", IdAsamblea);
            parameteres.Add("IdCuestionario", IdCuestionario);
            return await model.GetAsync(parameteres);
        }

        /// <summary>
        /// Posts the chosen option ids as the request body. The question id goes as a parameter. A
        /// list with several ids carries a multiple-choice answer.
        /// </summary>
        public async System.Threading.Tasks.Task<RootObject<bool>> PostAsync(long idPreguntaCuestionario, List<int> idReactivo)
        {
            ModelBase<bool> model = new ModelBase<bool>(ApiControllerName, 2560000);
            Dictionary<string, object> parameteres = new Dictionary<string, object>();
            parameteres.Add("idPreguntaCuestionario", idPreguntaCuestionario);
            return await model.PostAsync(idReactivo, parameteres);
        }
    }
}
