/*
 * Collects every exception reported during a run in one shared list and turns it into LitJson
 * output. Callers report through Instance.ExceptionOccoured. ToSerableErrorData then maps each
 * stored exception to an object holding its numeric code and its message, while ToJsonData yields
 * only the messages. A TimeOut exception causes the whole list to be written to standard error at
 * once. GetStackTraceModelName is a separate static helper that builds a call path from the
 * current stack.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace WiringAlgo_2_0.Exceptions
{
    public class ExceptionManager
    {
        /// <summary>
        /// Codes are written out as their integer values, so renumbering a member changes the
        /// emitted "code" string.
        /// </summary>
        public enum ErrorCode
        {
            // Base 
            Unknown = 0,
            SystemException = 1,
            TimeOut = 44,
            FatalError = 50,
            BaseException = 60,


            // Data Error
            DataError = 101,
            NoModel = 102,
            NoWall = 103,
            NoStructure = 104,
            NoArea = 105,

            // Model
            ModelOnWallBothSide = 106,
            ModelHaveNoArea = 107,
            ModelBelongsToDiffArea = 108,
            WeakBoxAreaHaveNoSocket = 109,
            AreaHaveMoreThanOneHotSupplyer = 110,
            ModelOnMutiWall = 111,
            ModelNoWall = 112,
            MOdelWallRefError = 113,
            UnExceptedArea = 114,
            ModelInSamePos = 115,
            LightControlByMultiSwitchGroup = 116,

            ModelNeedMove = 200,

            // Geometry
            AreaTooThin = 300,
            RectError = 301,

            AreaNotAllConnected = 400,
            AreaHaveTooManyRects = 500,
            DoorTooThin = 600,
            SwitchHaveNoLoop = 700,
            MultiWaterPrefilter = 800,
            GroundSocketCantFindPlaceToPipe = 900,
        }
        private static ExceptionManager _instance;
        public static ExceptionManager Instance {
            get {
                // The instance is created on first access, and every later access returns that
                // same instance and its list.
                if(_instance == null)
                {
                    _instance = new ExceptionManager();
                }
                return _instance;
            }
        }
        /// <summary>
        /// The list only grows through Add, so each report, duplicates included, appears in every
        /// later output.
        /// </summary>
        List<Exception> allExceptions = new List<Exception>();
        public void ExceptionOccoured(Exception e)
        {
            allExceptions.Add(e);
            // The dump covers all exceptions gathered so far, not just this timeout.
            if (e is TimeOut)
            {
                // 在异常发生的时候就输出超时异常
                Console.Error.WriteLine(ToSerableErrorData().ToJson());
            }
        }
        public JsonData ToJsonData()
        {
            var serableErrorData = new JsonData();
            for (int i = 0; i < allExceptions.Count; i++)
            {
                serableErrorData.Add(allExceptions[i].Message);
            }
            return serableErrorData;
        }

        public static string GetStackTraceModelName()
        {
            StackFrame[] stackFrames = new StackTrace().GetFrames();          //从当前堆栈跟踪信息中创建所有方法调用的列表，

            // Contains is a substring test, so a method named "Response" or "Write" is skipped as
            // well.
            string divLines = "ResponseWrite,ResponseWriteError,";
            string strMethodName = string.Empty, str = string.Empty;
            // Starting at 1 skips this method's own frame. Each kept name is prepended, so the
            // outermost caller comes first: if A calls B and B calls this method, str becomes
            // "A()->B()->", and the trim leaves "A()->B()".
            for (int i = 1; i < stackFrames.Length; i++)                      //遍历所有的栈帧
            {
                if (-1 == stackFrames[i].GetILOffset())
                {
                    break;
                }
                strMethodName = stackFrames[i].GetMethod().Name;          //得到方法的名称
                if (!divLines.Contains(strMethodName))
                {
                    str = strMethodName + "()->" + str;                     //组合方法名称成一个字符串
                }
            }
            stackFrames = null; strMethodName = null; divLines = null;
            return str.TrimEnd('-', '>');                                       //返回方法路径
        }
        public JsonData ToSerableErrorData()
        {
            var result = new JsonData();
            foreach (var e in allExceptions)
            {
                result.Add(ToSerableErrorData(e));
            }
            // With no stored exceptions nothing is added, so a fresh JsonData is returned instead
            // of an array.
            if(result.IsArray && result.Count > 0)
            {
                return result;
            }
            return new JsonData();
        }
        private JsonData ToSerableErrorData(Exception e)
        {
            // The Unknown default is always overwritten. Any exception that is not an
            // AlgoExceptionBase gets code 1, so an InvalidOperationException yields
            // {"code":"1","mess":...}.
            string code = CodeToString(ErrorCode.Unknown);
            if (!(e is AlgoExceptionBase))
            {
                code = CodeToString(ErrorCode.SystemException);
            }
            else
            {
                code = CodeToString((e as AlgoExceptionBase).ErrorCode);
            }
            string mess = e.Message;
            return new JsonData { ["code"] = code , ["mess"] = mess };
        }
        private string CodeToString(ErrorCode code)
        {
            // NoWall becomes the string "103", not a JSON number.
            return ((int)code).ToString();
        }
    }
}
