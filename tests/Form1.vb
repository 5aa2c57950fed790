Public Class Form1
    Public Sub Go(ByVal name As String)
        ' Says "hello" If asked
        Dim msg As String = "a < b & c"
        If name = msg Then Return
    End Sub
End Class
