using UnityEngine;

namespace Kayac.Lobi.SDK
{
    /// <summary>
    /// The non-zero codes are set apart from Success so that any error can be told by a value other
    /// than 0.
    /// </summary>
    public enum APIStatusCode
    {
        /// <summary>
        /// 成功
        /// </summary>
        Success = 0,
        /// <summary>
        /// ネットワークエラー
        /// </summary>
        NetworkError = 100,
        /// <summary>
        /// サーバ応答エラー
        /// </summary>
        ResponseError = 101,
        /// <summary>
        /// 致命的なエラー
        /// </summary>
        FatalError = 102,
    }
}
