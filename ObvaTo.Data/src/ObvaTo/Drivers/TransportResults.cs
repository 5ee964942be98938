/*
 * Result objects returned by driver transport steps: one for building a request, one for parameter
 * info and one for processing a response.
 */
using System.Diagnostics.CodeAnalysis;
using ObvaTo.Data;

namespace ObvaTo.Drivers
{
    public class CreateRequestDataResult : ITransportResult
    {
        public ErrorEnum Error { get; set; }
        public byte[] RequestData { get; set; }

        public CreateRequestDataResult()
        {
            // Every result starts as ErrorEnum.Unknown, so Error stays Unknown unless the step
            // sets it.
            this.Error = ErrorEnum.Unknown;
        }
    }

    public class GetParamInfoResult : ITransportResult
    {
        public ErrorEnum Error { get; set; }
        /// <summary>
        /// Получать ли несколько блоков данных (100 канальный)
        /// </summary>
        public bool IsMultipleStage { get; set; }

        public GetParamInfoResult()
        {
            this.Error = ErrorEnum.Unknown;
            // Defaults to multi-stage reading, so a step has to clear it to ask for a single
            // block.
            this.IsMultipleStage = true;
        }
    }

    public class ProcessResponseDataResult : ITransportResult
    {
        public ErrorEnum Error { get; set; }
        public string Value { get; set; }
        /// <summary>
        /// если 100 канальный
        /// </summary>
        public byte[] RequestData { get; set; }
        public TableKey TableKey { get; set; }
        public TableKey NextTableKey { get; set; }
        public string Version { get; set; }

        public ProcessResponseDataResult()
        {
            // Starts at Unknown like the other results; the remaining properties stay null until
            // the step fills them.
            this.Error = ErrorEnum.Unknown;
        }
    }
}
