''' <summary>
''' Go compares its argument with a fixed text and returns either way, while Count always gives 0
''' and Name always "x".
''' </summary>
Public Class Form1
    Public Sub Go(ByVal name As String)
        ' Says "hello" If asked
        Dim msg As String = "a < b & c"
        If name = msg Then Return
    End Sub
    Function Count() As Integer
        Return 0
    End Function
    ReadOnly Property Name() As String
        Get
            Return "x"
        End Get
    End Property
End Class
