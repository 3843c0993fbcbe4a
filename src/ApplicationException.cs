using UnityEngine;
using System;

/// <summary>
/// Exception when application should halt in a known state.
/// </summary>
public class ApplicationException : Exception {
	
	private string code;

	private string _message;

	/// <summary>
	/// Initializes a new instance of the <see cref="ApplicationException"/> class.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	public ApplicationException(string errorCode) {
		code = errorCode;
		_message = string.Empty;
	}	

	/// <summary>
	/// Initializes a new instance of the <see cref="ApplicationException"/> class.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	/// <param name="message">Error message.</param>
	public ApplicationException(string errorCode, string message) : base(message) {
		code = errorCode;
		_message = message;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ApplicationException"/> class.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	/// <param name="format">The error message format.</param>
	/// <param name="args">Format arguments for the message.</param>
	public ApplicationException(string errorCode, string format, params object[] args)
		: base(string.Format(format, args))
	{
		code = errorCode;
		_message = string.Format(format, args);
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ApplicationException"/> class.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	/// <param name="message">Error message.</param>
	/// <param name="innerException">The inner exception.</param>
	public ApplicationException(string errorCode, string message, Exception innerException) : base(message, innerException) {
		code = errorCode;
		_message = message;
	}

	/// <summary>
	/// Initializes a new instance of the <see cref="ApplicationException"/> class.
	/// </summary>
	/// <param name="errorCode">Error code.</param>
	/// <param name="format">The error message format.</param>
	/// <param name="innerException">The inner exception.</param>
	/// <param name="args">Format arguments for the message.</param>
	public ApplicationException(string errorCode, string format, Exception innerException, params object[] args) 
		: base(string.Format(format, args), innerException) 
	{
		code = errorCode;
		_message = string.Format(format, args);
	}

	public override string Message {
		get {
			return code + " - " + _message;
		}
	}

	/// <summary>
	/// Gets the error code associated with the exception.
	/// </summary>
	/// <returns>The error code.</returns>
	public string GetErrorCode() {
		return code;
	}

}
