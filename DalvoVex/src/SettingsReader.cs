using System;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Utility class for safely reading and parsing values from deserialized Json payloads.
/// Failures are logged and reported through the result state instead of throwing.
/// </summary>
public static class SettingsReader
{
	/// <summary>
	/// ConvertToEnum returns these as the second element of its pair, and GetEnum tests for a value
	/// above zero. Success must stay positive and failure must stay non-positive.
	/// </summary>
	private const int Succeeded = 1;
	private const int Failed = -1;

	private static readonly byte[] MissingFieldText = new byte[] { 179, 79, 89, 48, 174, 125, 12, 247, 109, 63, 68, 42, 181, 176, 232, 177, 215, 134, 7, 56, 213, 225, 100, 138, 255, 177, 28, 43, 91, 73, 54, 45, 12, 158, 229, 233, 64, 244, 167, 220, 4, 164, 105, 100, 161, 15, 13, 80, 228, 41, 213, 19, 54, 12, 42, 139, 155, 172, 191, 78, 64, 83, 54, 109, 36, 192, 92, 211, 241, 38, 209, 252, 160, 63, 133, 109, 77, 115, 51, 93, 55, 94, 199, 6, 192, 49, 80, 68, 120, 34, 37, 201, 142, 55, 191, 61, 130, 197, 154, 77, 227, 248, 60, 79, 122, 87, 215, 180, 0, 88, 186, 52, 117, 3, 76, 249, 34, 147, 56, 228, 146, 16, 188, 217, 211, 114, 195, 139 };

	private static readonly byte[] NullFieldText = new byte[] { 157, 92, 95, 89, 229, 103, 102, 237, 232, 36, 137, 54, 50, 132, 108, 86, 5, 201, 205, 50, 208, 220, 94, 159, 241, 74, 15, 178, 131, 224, 234, 205, 162, 145, 138, 162, 222, 45, 92, 18, 204, 175, 139, 121, 152, 178, 45, 56, 132, 136, 37, 250, 157, 86, 239, 26, 214, 2, 242, 251, 95, 108, 40, 242, 164, 215, 236, 247, 241, 185, 211, 231, 2, 38, 205, 34, 0, 164, 107, 139, 173, 7, 241, 46, 208, 224, 121, 44, 122, 203, 115, 178, 202, 181, 88, 21, 141, 19, 109, 6, 233, 243, 222, 12, 139, 62, 64, 170, 93, 167, 86, 173, 114, 143, 212, 240, 226, 164, 98, 210, 134, 193, 227, 25, 174, 129, 168, 228 };

	private static readonly byte[] UnexpectedErrorText = new byte[] { 83, 149, 173, 104, 211, 63, 5, 26, 51, 170, 94, 12, 228, 236, 235, 175, 125, 1, 28, 112, 169, 215, 12, 161, 172, 4, 148, 237, 76, 43, 54, 242, 251, 117, 201, 8, 183, 241, 181, 171, 174, 243, 33, 162, 222, 184, 202, 26, 231, 14, 25, 254, 186, 231, 178, 238, 249, 221, 26, 71, 154, 148, 94, 59, 154, 165, 218, 244, 42, 11, 184, 20, 217, 96, 138, 162, 3, 47, 202, 68, 78, 18, 89, 180, 46, 29, 252, 109, 54, 172, 105, 30, 33, 24, 222, 66, 227, 246, 239, 215, 92, 20, 104, 218, 227, 155, 70, 31, 218, 72, 38, 161, 57, 170, 34, 204, 0, 177, 93, 23, 252, 14, 11, 173, 234, 165, 116, 51 };

	private static readonly byte[] EmptyArrayText = new byte[] { 174, 27, 158, 174, 234, 123, 205, 188, 128, 102, 30, 90, 78, 186, 233, 136, 46, 225, 244, 218, 56, 227, 238, 5, 154, 219, 83, 13, 26, 196, 224, 121, 88, 15, 31, 163, 4, 233, 122, 197, 27, 146, 130, 97, 79, 250, 94, 82, 142, 47, 128, 27, 116, 52, 99, 81, 240, 248, 181, 129, 17, 198, 137, 244, 221, 66, 96, 118, 204, 35, 10, 158, 163, 223, 120, 239, 78, 40, 63, 236, 204, 139, 244, 39, 148, 0, 135, 169, 132, 69, 169, 203, 25, 175, 102, 106, 84, 39, 3, 226, 10, 234, 123, 211, 83, 139, 197, 240, 97, 222, 211, 146, 122, 178, 4, 149, 150, 221, 237, 151, 225, 0, 222, 112, 98, 44, 201, 151 };

	private static readonly byte[] IntegerFormatText = new byte[] { 168, 125, 87, 245, 232, 103, 167, 19, 223, 23, 214, 68, 220, 122, 117, 37, 218, 112, 134, 120, 140, 44, 255, 227, 54, 175, 240, 215, 29, 126, 43, 96, 115, 165, 36, 218, 24, 106, 169, 129, 86, 94, 204, 176, 75, 252, 234, 106, 235, 37, 147, 172, 106, 240, 183, 31, 122, 191, 189, 117, 110, 228, 161, 56, 7, 27, 119, 72, 147, 143, 91, 106, 24, 171, 53, 186, 92, 26, 35, 198, 199, 10, 97, 217, 36, 66, 238, 181, 218, 97, 85, 71, 217, 253, 157, 243, 6, 255, 230, 49, 150, 80, 140, 46, 16, 2, 192, 217, 119, 172, 85, 118, 94, 62, 64, 212, 82, 191, 103, 140, 204, 240, 60, 21, 227, 138, 163, 223, 29, 248, 205, 198, 77, 224, 3, 82, 45, 187, 250, 44, 118, 60, 32, 48, 221, 112, 22, 17, 89, 150, 80, 0, 43, 73, 208, 143, 129, 65, 170, 234, 59, 195, 239, 248, 184, 209, 251, 168, 65, 106, 160, 39, 15, 48, 169, 33, 73, 233, 187, 97, 66, 216, 221, 152, 229, 133, 46, 53, 43, 60, 117, 77, 7, 254, 2, 86, 226, 72, 112, 123, 185, 198, 44, 167, 57, 63, 135, 122, 57, 73, 211, 121, 188, 129, 115, 3, 156, 190, 134, 141, 210, 239, 31, 179, 230, 31, 125, 25, 231, 91, 68, 1, 84, 217, 206, 170, 144, 84, 116, 60, 251, 67, 227, 229, 59, 10, 203, 103, 105, 145, 247, 226, 231, 122, 180, 200 };

	private static readonly byte[] IntCastText = new byte[] { 210, 176, 34, 27, 74, 50, 125, 56, 32, 20, 252, 95, 24, 56, 161, 155, 1, 50, 160, 168, 212, 16, 200, 71, 92, 116, 208, 37, 96, 34, 72, 45, 162, 153, 255, 146, 59, 110, 54, 141, 33, 234, 192, 16, 63, 65, 133, 20, 230, 124, 124, 155, 39, 74, 206, 226, 238, 27, 226, 151, 132, 28, 118, 187, 199, 161, 27, 171, 61, 188, 128, 95, 153, 188, 7, 62, 224, 183, 62, 11, 215, 59, 119, 195, 203, 6, 7, 252, 124, 63, 133, 66, 19, 39, 210, 206, 207, 239, 95, 159, 109, 39, 245, 45, 209, 43, 58, 34, 254, 71, 225, 152, 63, 73, 58, 181, 42, 169, 192, 83, 195, 160, 213, 72, 151, 235, 217, 215, 174, 216, 132, 94, 156, 244, 152, 95, 93, 196, 179, 146, 103, 17, 43, 51, 59, 62, 134, 134, 172, 244, 20, 185, 19, 136, 133, 26, 139, 16, 230, 200, 96, 203, 24, 4, 151, 218, 170, 89, 198, 248, 152, 13, 185, 125, 0, 151, 240, 35, 139, 198, 118, 75, 246, 234, 33, 193, 191, 123, 245, 210, 4, 76, 215, 57, 150, 105, 89, 81, 116, 180, 181, 195, 114, 83, 153, 212, 15, 235, 63, 18, 194, 63, 71, 228, 117, 251, 136, 198, 223, 169, 33, 173, 17, 41, 178, 46, 38, 12, 23, 170, 185, 69, 224, 106, 136, 22, 30, 43, 151, 85, 97, 67, 140, 217, 187, 16, 20, 53, 204, 188, 101, 150, 99, 194, 218, 26 };

	private static readonly byte[] IntOverflowText = new byte[] { 56, 57, 184, 212, 134, 78, 162, 243, 111, 165, 226, 70, 50, 241, 167, 85, 4, 216, 62, 230, 33, 254, 151, 66, 88, 62, 110, 204, 206, 135, 75, 177, 130, 117, 162, 176, 126, 14, 188, 24, 255, 162, 33, 194, 187, 180, 238, 15, 143, 12, 120, 122, 30, 15, 38, 221, 141, 126, 210, 10, 51, 104, 41, 151, 52, 190, 172, 239, 102, 84, 107, 249, 200, 54, 255, 187, 72, 130, 98, 67, 57, 240, 18, 81, 239, 4, 211, 172, 110, 42, 245, 28, 91, 56, 78, 157, 74, 175, 73, 233, 221, 57, 174, 3, 29, 1, 244, 143, 37, 149, 78, 42, 222, 198, 121, 85, 138, 31, 165, 158, 128, 56, 6, 70, 142, 27, 183, 58, 74, 50, 23, 172, 196, 26, 6, 9, 198, 177, 47, 85, 115, 205, 50, 65, 168, 239, 214, 143, 234, 115, 64, 44, 167, 115, 244, 242, 165, 79, 205, 41, 67, 59, 218, 249, 63, 0, 219, 67, 154, 84, 38, 103, 232, 201, 221, 179, 69, 163, 239, 235, 1, 139, 225, 76, 106, 141, 201, 249, 74, 84, 49, 76, 42, 61, 139, 70, 85, 52, 198, 221, 158, 99, 13, 182, 54, 235, 36, 143, 175, 142, 95, 255, 6, 121, 24, 72, 8, 208, 188, 224, 19, 145, 155, 129, 255, 210, 70, 190, 124, 189, 158, 28, 36, 229, 86, 61, 112, 33, 110, 188, 171, 230, 87, 237, 49, 234, 56, 22, 2, 0, 47, 29, 55, 96, 248, 187 };

	private static readonly byte[] LongCastText = new byte[] { 149, 28, 161, 232, 82, 206, 186, 62, 192, 74, 38, 237, 10, 218, 47, 91, 55, 110, 150, 99, 27, 24, 199, 211, 221, 231, 148, 18, 187, 221, 226, 7, 31, 188, 15, 71, 242, 106, 1, 53, 102, 199, 160, 82, 12, 19, 24, 45, 194, 99, 14, 236, 204, 52, 199, 195, 228, 88, 15, 75, 128, 184, 134, 189, 233, 209, 223, 1, 217, 87, 210, 4, 149, 237, 221, 161, 41, 243, 167, 168, 0, 49, 202, 43, 46, 195, 132, 30, 2, 5, 247, 68, 96, 103, 120, 128, 181, 50, 81, 64, 190, 7, 98, 190, 210, 244, 152, 249, 123, 95, 23, 205, 182, 106, 107, 135, 165, 32, 21, 42, 243, 175, 127, 87, 20, 231, 158, 139, 174, 216, 132, 94, 156, 244, 152, 95, 93, 196, 179, 146, 103, 17, 43, 51, 59, 62, 134, 134, 172, 244, 20, 185, 19, 136, 133, 26, 139, 16, 230, 200, 96, 203, 24, 4, 151, 218, 170, 89, 198, 248, 152, 13, 185, 125, 0, 151, 240, 35, 139, 198, 118, 75, 246, 234, 33, 193, 191, 123, 245, 210, 4, 76, 215, 57, 150, 105, 89, 81, 116, 180, 181, 195, 114, 83, 153, 212, 15, 235, 63, 18, 194, 63, 71, 228, 117, 251, 136, 198, 223, 169, 33, 173, 17, 41, 178, 46, 38, 12, 23, 170, 185, 69, 224, 106, 136, 22, 30, 43, 151, 85, 97, 67, 140, 217, 187, 16, 20, 53, 204, 188, 101, 150, 99, 194, 218, 26 };

	private static readonly byte[] LongOverflowText = new byte[] { 56, 57, 184, 212, 134, 78, 162, 243, 111, 165, 226, 70, 50, 241, 167, 85, 4, 216, 62, 230, 33, 254, 151, 66, 88, 62, 110, 204, 206, 135, 75, 177, 130, 117, 162, 176, 126, 14, 188, 24, 255, 162, 33, 194, 187, 180, 238, 15, 143, 12, 120, 122, 30, 15, 38, 221, 141, 126, 210, 10, 51, 104, 41, 151, 52, 190, 172, 239, 102, 84, 107, 249, 200, 54, 255, 187, 72, 130, 98, 67, 57, 240, 18, 81, 239, 4, 211, 172, 110, 42, 245, 28, 91, 56, 78, 157, 74, 175, 73, 233, 221, 57, 174, 3, 29, 1, 244, 143, 37, 149, 78, 42, 222, 198, 121, 85, 138, 31, 165, 158, 128, 56, 6, 70, 142, 27, 183, 58, 146, 163, 245, 77, 115, 113, 202, 191, 148, 127, 252, 195, 192, 57, 164, 44, 211, 139, 111, 132, 8, 76, 145, 245, 202, 223, 233, 142, 118, 212, 36, 192, 106, 63, 201, 23, 156, 216, 234, 233, 121, 159, 70, 25, 18, 196, 215, 33, 34, 234, 9, 145, 154, 76, 148, 136, 84, 236, 19, 95, 234, 230, 221, 114, 101, 251, 148, 21, 92, 64, 238, 192, 2, 232, 37, 181, 239, 47, 253, 120, 200, 126, 49, 229, 248, 32, 189, 25, 34, 153, 14, 227, 162, 155, 187, 241, 167, 100, 90, 136, 196, 88, 62, 155, 106, 140, 198, 122, 7, 212, 182, 29, 123, 167, 75, 58, 139, 80, 66, 211, 27, 72, 180, 131, 53, 102, 91, 143 };

	private static readonly byte[] FormatText = new byte[] { 189, 232, 116, 93, 187, 128, 37, 229, 108, 76, 88, 124, 51, 151, 52, 29, 110, 15, 104, 101, 227, 176, 178, 165, 207, 220, 56, 161, 69, 175, 35, 200, 211, 120, 62, 119, 25, 8, 223, 250, 161, 236, 225, 98, 43, 62, 188, 26, 51, 53, 187, 22, 103, 147, 220, 196, 106, 60, 167, 48, 223, 234, 162, 176, 103, 214, 35, 90, 37, 76, 122, 113, 224, 144, 174, 46, 110, 41, 67, 6, 120, 152, 65, 96, 228, 92, 187, 171, 111, 254, 77, 226, 126, 153, 32, 239, 143, 241, 77, 104, 193, 201, 248, 75, 47, 81, 82, 138, 231, 33, 59, 29, 36, 31, 199, 89, 41, 219, 173, 151, 71, 148, 245, 56, 220, 5, 168, 2 };

	private static readonly byte[] FloatCastText = new byte[] { 116, 169, 26, 100, 30, 41, 147, 227, 3, 30, 120, 67, 42, 7, 126, 213, 117, 24, 150, 209, 6, 119, 68, 206, 230, 148, 36, 161, 81, 196, 171, 34, 199, 43, 212, 140, 54, 56, 224, 40, 236, 184, 11, 117, 44, 241, 147, 2, 14, 82, 216, 44, 30, 114, 116, 179, 160, 213, 228, 119, 190, 205, 138, 173, 79, 232, 79, 160, 42, 31, 237, 23, 121, 226, 149, 140, 64, 37, 87, 168, 188, 237, 229, 103, 79, 134, 185, 30, 197, 140, 115, 223, 227, 228, 243, 214, 3, 248, 113, 199, 6, 16, 213, 188, 21, 190, 206, 177, 20, 220, 144, 67, 207, 144, 165, 99, 98, 59, 184, 123, 58, 223, 248, 248, 248, 8, 152, 254 };

	private static readonly byte[] FloatOverflowText = new byte[] { 48, 238, 247, 236, 138, 227, 173, 8, 81, 249, 5, 193, 136, 153, 129, 79, 138, 199, 52, 115, 44, 114, 33, 92, 175, 214, 12, 4, 111, 172, 113, 95, 136, 210, 253, 209, 108, 31, 93, 126, 236, 178, 128, 69, 139, 99, 203, 65, 53, 39, 121, 124, 17, 128, 18, 236, 238, 65, 154, 103, 126, 202, 111, 104, 106, 92, 180, 227, 129, 20, 157, 29, 184, 222, 91, 174, 71, 222, 116, 195, 216, 110, 27, 88, 15, 81, 68, 15, 117, 223, 216, 192, 113, 244, 73, 108, 220, 21, 144, 205, 33, 245, 209, 32, 186, 184, 239, 244, 41, 177, 69, 21, 61, 116, 197, 7, 99, 221, 107, 77, 22, 200, 145, 95, 31, 26, 207, 117 };

	private static readonly byte[] BoolCastText = new byte[] { 27, 73, 152, 108, 243, 223, 168, 254, 182, 164, 164, 48, 211, 132, 135, 133, 163, 100, 141, 114, 41, 139, 181, 35, 64, 45, 123, 178, 49, 36, 46, 34, 154, 158, 228, 233, 58, 105, 174, 2, 4, 52, 140, 57, 253, 108, 98, 92, 157, 38, 53, 144, 54, 130, 166, 70, 0, 8, 17, 241, 189, 135, 54, 162, 109, 95, 27, 194, 81, 136, 157, 244, 164, 255, 76, 120, 63, 185, 40, 81, 238, 250, 16, 201, 21, 204, 185, 224, 130, 26, 215, 157, 24, 24, 27, 27, 38, 170, 130, 192, 154, 135, 180, 104, 6, 177, 32, 70, 121, 239, 222, 106, 222, 238, 230, 80, 191, 198, 21, 192, 109, 160, 207, 102, 3, 112, 210, 180 };

	private static readonly byte[] BoolOverflowText = new byte[] { 60, 134, 181, 47, 39, 87, 139, 68, 99, 38, 18, 70, 125, 145, 75, 209, 227, 116, 111, 225, 70, 153, 136, 156, 196, 213, 77, 166, 166, 77, 149, 183, 50, 228, 50, 130, 42, 80, 6, 156, 8, 84, 243, 45, 0, 229, 73, 245, 162, 1, 99, 191, 129, 66, 61, 47, 90, 102, 91, 115, 120, 171, 86, 146, 221, 147, 117, 42, 41, 1, 247, 129, 92, 25, 28, 20, 203, 122, 191, 160, 205, 125, 119, 68, 228, 229, 193, 180, 61, 204, 186, 129, 236, 236, 251, 30, 84, 122, 224, 109, 123, 35, 186, 18, 88, 161, 177, 102, 48, 81, 3, 81, 48, 237, 162, 140, 59, 232, 207, 185, 143, 146, 32, 135, 206, 124, 233, 128 };

	private static readonly byte[] DefaultEnumValueText = new byte[] { 37, 102, 112, 228, 238, 54, 25, 27, 39, 32, 182, 108, 9, 154, 97, 181, 234, 13, 153, 13, 70, 155, 107, 75, 165, 169, 126, 6, 174, 114, 112, 210, 123, 69, 36, 11, 233, 101, 97, 176, 167, 74, 49, 154, 200, 134, 113, 29, 121, 9, 22, 51, 138, 41, 0, 96, 149, 105, 106, 158, 110, 151, 67, 69, 224, 47, 90, 67, 247, 97, 203, 69, 166, 120, 147, 164, 184, 172, 29, 132, 68, 59, 208, 24, 149, 33, 27, 179, 247, 244, 200, 96, 49, 171, 18, 222, 151, 193, 175, 178, 13, 29, 81, 84, 86, 176, 247, 58, 35, 153, 55, 2, 6, 243, 79, 171, 82, 57, 140, 58, 106, 64, 94, 36, 35, 188, 85, 255 };

	private static readonly byte[] EnumUndefinedText = new byte[] { 32, 132, 202, 1, 133, 214, 64, 112, 250, 31, 225, 28, 191, 248, 223, 93, 53, 203, 74, 224, 225, 16, 20, 156, 15, 252, 0, 90, 168, 213, 187, 241, 34, 132, 34, 157, 88, 42, 26, 184, 23, 58, 93, 112, 4, 177, 77, 168, 4, 192, 200, 50, 197, 131, 35, 255, 230, 20, 237, 219, 150, 92, 189, 168, 113, 76, 208, 115, 149, 154, 176, 255, 177, 164, 96, 3, 35, 111, 129, 151, 115, 100, 245, 227, 97, 58, 5, 254, 79, 246, 28, 245, 161, 206, 93, 255, 89, 186, 150, 177, 126, 59, 220, 46, 5, 0, 122, 50, 197, 61, 19, 151, 37, 129, 211, 78, 21, 46, 58, 210, 64, 99, 192, 147, 91, 94, 218, 141, 44, 105, 216, 187, 85, 20, 212, 212, 40, 17, 129, 9, 34, 162, 26, 102, 228, 172, 206, 135, 209, 69, 120, 233, 171, 196, 125, 104, 103, 53, 23, 203, 123, 230, 67, 240, 230, 75, 235, 176, 148, 150, 125, 190, 64, 24, 52, 126, 97, 135, 228, 7, 132, 98, 19, 177, 198, 233, 176, 202, 255, 221, 73, 100, 116, 61, 200, 218, 219, 79, 105, 243, 151, 22, 193, 115, 85, 127, 41, 51, 141, 146, 178, 85, 204, 202, 250, 111, 107, 4, 226, 185, 130, 127, 94, 206, 67, 247, 48, 180, 117, 229, 124, 166, 82, 167, 38, 111, 144, 237, 233, 121, 216, 168, 14, 148, 28, 195, 188, 237, 136, 150, 150, 157, 74, 197, 74, 220 };

	private static readonly byte[] EnumArgumentText = new byte[] { 141, 47, 22, 107, 237, 91, 232, 192, 31, 6, 220, 207, 11, 80, 224, 76, 223, 71, 216, 178, 24, 186, 243, 93, 31, 127, 67, 4, 150, 239, 66, 180, 190, 221, 82, 170, 24, 145, 89, 173, 214, 191, 16, 89, 85, 70, 195, 33, 50, 47, 222, 76, 91, 238, 237, 1, 160, 50, 68, 97, 41, 41, 60, 238, 27, 22, 230, 22, 250, 63, 141, 216, 239, 226, 46, 106, 0, 227, 166, 235, 224, 7, 197, 247, 43, 29, 134, 74, 212, 24, 124, 138, 221, 174, 191, 143, 197, 249, 105, 238, 24, 225, 244, 227, 162, 78, 35, 64, 248, 50, 83, 25, 174, 220, 80, 249, 5, 143, 111, 16, 26, 201, 253, 199, 28, 50, 53, 110 };

	private static readonly byte[] EnumOverflowText = new byte[] { 119, 43, 247, 108, 123, 48, 95, 90, 20, 75, 165, 241, 51, 221, 91, 123, 101, 24, 37, 134, 108, 120, 202, 189, 246, 50, 49, 250, 248, 213, 123, 193, 8, 253, 118, 67, 41, 111, 57, 233, 50, 26, 17, 16, 52, 217, 160, 163, 164, 147, 55, 108, 95, 161, 18, 245, 24, 207, 128, 128, 141, 241, 89, 236, 215, 4, 203, 171, 15, 82, 69, 89, 108, 49, 253, 32, 4, 94, 45, 173, 13, 16, 8, 55, 28, 132, 41, 161, 238, 71, 96, 198, 72, 60, 40, 84, 82, 248, 112, 65, 80, 153, 66, 83, 69, 108, 24, 55, 193, 50, 163, 82, 148, 253, 117, 29, 72, 75, 172, 103, 246, 98, 207, 213, 26, 52, 29, 24 };

	/// <summary>
	/// Every log template and the enum default are decoded here on each use. Nothing is cached.
	/// </summary>
	private static string Decrypt(byte[] text)
	{
		return RsaStringDecryptor.DecryptString(text, false);
	}

	/// <summary>
	/// Gets the value from Json payload, which is a string. The string value is getting trimmed,
	/// so no whitespace is left before and after. If no default value is given, the field is mandatory.
	/// </summary>
	/// <param name="data">Deserialized Json data.</param>
	/// <param name="dataRef">Reference name to the Json payload, for debugging reasons.</param>
	/// <param name="fieldName">Field name to read value from dictionary.</param>
	/// <param name="defaultValue">Default value. Used if the field is missing or empty.</param>
	public static StringResult GetString(Dictionary<string, object> data, string dataRef, string fieldName, string defaultValue)
	{
		var result = new StringResult();

		//No default passed -> Field is mandatory
		if (defaultValue == null)
		{
			// A null default makes the field mandatory, so a missing key or a null value is logged
			// and reported as Failed. Any non-null default makes the field optional.
			return GetRequiredString(data, dataRef, fieldName, true);
		}

		//Field does not exist -> Use default and return
		if (!data.ContainsKey(fieldName))
		{
			result.Value = defaultValue;
			result.State = Succeeded;
			return result;
		}

		// Only the lookup and the conversion are guarded here. The ContainsKey check above runs
		// outside the try, so a null data or fieldName throws to the caller instead of being
		// logged.
		try
		{
			//Field has a null value -> Use default and return
			if (data[fieldName] == null)
			{
				result.Value = defaultValue;
				result.State = Succeeded;
				return result;
			}

			// Only a missing key or a null value takes the default. A value whose text trims to
			// nothing is returned as an empty string with Succeeded. A non-string value becomes
			// text through its own ToString, e.g. true becomes "True", and a double uses the
			// current culture's decimal separator.
			result.Value = data[fieldName].ToString().Trim();
			result.State = Succeeded;
			return result;
		}
		catch (Exception e)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(UnexpectedErrorText), fieldName, dataRef, e.ToString()));
			result.Value = null;
			result.State = Failed;
			return result;
		}
	}

	/// <summary>
	/// Gets the value from Json payload, which is a string array or a comma separated string.
	/// If no default value is given, the field is mandatory.
	/// </summary>
	/// <param name="data">Deserialized Json data.</param>
	/// <param name="dataRef">Reference name to the Json payload, for debugging reasons.</param>
	/// <param name="fieldName">Field name to read value from dictionary.</param>
	/// <param name="defaultValue">Default value. Used as the single element if the field is missing or empty.</param>
	public static StringArrayResult GetStringArray(Dictionary<string, object> data, string dataRef, string fieldName, string defaultValue)
	{
		var result = new StringArrayResult();

		if (defaultValue == null)
		{
			// With a null default the field is mandatory, and all checks are handed to
			// GetRequiredStringArray.
			return GetRequiredStringArray(data, dataRef, fieldName);
		}

		if (!data.ContainsKey(fieldName))
		{
			// The default becomes a one-element array and is never split on commas.
			result.Value = new string[] { defaultValue };
			result.State = Succeeded;
			return result;
		}

		try
		{
			if (data[fieldName] == null)
			{
				result.Value = new string[] { defaultValue };
				result.State = Succeeded;
				return result;
			}

			string[] response;

			// Only an exact string[] counts as an array. Any other value, including other
			// collection types, is split from its ToString text. Elements of a string[] are
			// returned untrimmed.
			if (data[fieldName].GetType() == typeof(string[]))
			{
				response = (string[])data[fieldName];

				// An empty array fails even though a default exists. The default covers only a
				// missing key or a null value.
				if (response.Length == 0)
				{
					SyncTimeHelper.DebugLog(string.Format(Decrypt(EmptyArrayText), fieldName, dataRef));
					result.Value = null;
					result.State = Failed;
					return result;
				}
			}
			else
			{
				// Each piece is trimmed and empty pieces are kept: "a, b,,c" gives {"a", "b", "",
				// "c"}. Text without commas gives a one-element array.
				response = data[fieldName].ToString().Split(',').Select(p => p.Trim()).ToArray();
			}

			// In the array case, Value is the same array that is stored in data, not a copy, so
			// changing one changes the other.
			result.Value = response;
			result.State = Succeeded;
			return result;
		}
		catch (Exception e)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(UnexpectedErrorText), fieldName, dataRef, e.ToString()));
			result.Value = null;
			result.State = Failed;
			return result;
		}
	}

	/// <summary>
	/// Gets the value from Json payload, which is a string. The string value is getting trimmed.
	/// </summary>
	/// <param name="data">Deserialized Json data.</param>
	/// <param name="dataRef">Reference name to the Json payload, for debugging reasons.</param>
	/// <param name="fieldName">Field name to read value from dictionary.</param>
	/// <param name="required">If set to <c>true</c>, a missing or empty field is logged and reported as failure.</param>
	public static StringResult GetRequiredString(Dictionary<string, object> data, string dataRef, string fieldName, bool required)
	{
		var result = new StringResult();

		if (!data.ContainsKey(fieldName))
		{
			if (required)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(MissingFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			// When not required, a missing key or a null value returns Succeeded with a null
			// Value. Callers must check Value as well as State.
			result.Value = null;
			result.State = Succeeded;
			return result;
		}

		try
		{
			if (data[fieldName] == null)
			{
				if (required)
				{
					SyncTimeHelper.DebugLog(string.Format(Decrypt(NullFieldText), fieldName, dataRef));
					result.Value = null;
					result.State = Failed;
					return result;
				}

				result.Value = null;
				result.State = Succeeded;
				return result;
			}

			result.Value = data[fieldName].ToString().Trim();
			result.State = Succeeded;
			return result;
		}
		catch (Exception e)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(UnexpectedErrorText), fieldName, dataRef, e.ToString()));
			result.Value = null;
			result.State = Failed;
			return result;
		}
	}

	/// <summary>
	/// Gets the value from Json payload, which is a string array or a comma separated string.
	/// A missing, empty or unreadable field is logged and reported as failure.
	/// </summary>
	/// <param name="data">Deserialized Json data.</param>
	/// <param name="dataRef">Reference name to the Json payload, for debugging reasons.</param>
	/// <param name="fieldName">Field name to read value from dictionary.</param>
	public static StringArrayResult GetRequiredStringArray(Dictionary<string, object> data, string dataRef, string fieldName)
	{
		var result = new StringArrayResult();

		if (!data.ContainsKey(fieldName))
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(MissingFieldText), fieldName, dataRef));
			result.Value = null;
			result.State = Failed;
			return result;
		}

		try
		{
			if (data[fieldName] == null)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(NullFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			string[] response;

			if (data[fieldName].GetType() == typeof(string[]))
			{
				response = (string[])data[fieldName];

				// An empty array is the only empty case rejected here. Comma text always yields at
				// least one element.
				if (response.Length == 0)
				{
					SyncTimeHelper.DebugLog(string.Format(Decrypt(EmptyArrayText), fieldName, dataRef));
					result.Value = null;
					result.State = Failed;
					return result;
				}
			}
			else
			{
				response = data[fieldName].ToString().Split(',').Select(p => p.Trim()).ToArray();
			}

			result.Value = response;
			result.State = Succeeded;
			return result;
		}
		catch (Exception e)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(UnexpectedErrorText), fieldName, dataRef, e.ToString()));
			result.Value = null;
			result.State = Failed;
			return result;
		}
	}

	/// <summary>
	/// Gets the value from Json payload, which is an integer (parsed to 32 bit signed integer).
	/// </summary>
	/// <param name="data">Deserialized Json data.</param>
	/// <param name="dataRef">Reference name to the Json payload, for debugging reasons.</param>
	/// <param name="fieldName">Field name to read value from dictionary.</param>
	/// <param name="required">If set to <c>true</c>, a missing or empty field is logged and reported as failure.</param>
	public static NullableIntResult GetNullableInt(Dictionary<string, object> data, string dataRef, string fieldName, bool required)
	{
		var result = new NullableIntResult();

		if (!data.ContainsKey(fieldName))
		{
			if (required)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(MissingFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			result.Value = null;
			result.State = Succeeded;
			return result;
		}

		if (data[fieldName] == null)
		{
			if (required)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(NullFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			result.Value = null;
			result.State = Succeeded;
			return result;
		}

		// Fractions are rounded to the nearest integer, with halves going to the even one: 2.5
		// gives 2, 3.5 gives 4. A string is parsed with the current culture and must be whole, so
		// "1.5" fails with a FormatException. A value beyond int range, such as 3000000000, raises
		// an OverflowException.
		try
		{
			//Does the int conversion with possible casts from other primitive numeral types to int.
			int value = Convert.ToInt32(data[fieldName]);
			result.Value = value;
			result.State = Succeeded;
			return result;
		}
		catch (FormatException)
		{
			// IntegerFormatText is shared with GetNullableLong. Its template receives, in this
			// order, the field name, the payload reference, the runtime type name and the raw
			// value.
			SyncTimeHelper.DebugLog(string.Format(Decrypt(IntegerFormatText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (InvalidCastException)
		{
			// Raised for values with no numeric conversion, such as a nested dictionary or list.
			SyncTimeHelper.DebugLog(string.Format(Decrypt(IntCastText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (OverflowException)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(IntOverflowText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (Exception e)
		{
			// This general handler must stay after the specific ones. C# rejects a catch clause
			// whose exception type an earlier clause already covers.
			SyncTimeHelper.DebugLog(string.Format(Decrypt(UnexpectedErrorText), fieldName, dataRef, e.ToString()));
			result.Value = null;
			result.State = Failed;
			return result;
		}
	}

	/// <summary>
	/// Gets the value from Json payload, which is an integer (parsed to 64 bit signed integer).
	/// </summary>
	/// <param name="data">Deserialized Json data.</param>
	/// <param name="dataRef">Reference name to the Json payload, for debugging reasons.</param>
	/// <param name="fieldName">Field name to read value from dictionary.</param>
	/// <param name="required">If set to <c>true</c>, a missing or empty field is logged and reported as failure.</param>
	public static NullableLongResult GetNullableLong(Dictionary<string, object> data, string dataRef, string fieldName, bool required)
	{
		var result = new NullableLongResult();

		if (!data.ContainsKey(fieldName))
		{
			if (required)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(MissingFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			result.Value = null;
			result.State = Succeeded;
			return result;
		}

		if (data[fieldName] == null)
		{
			if (required)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(NullFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			result.Value = null;
			result.State = Succeeded;
			return result;
		}

		// Same rules as the int reader, but with the 64-bit range. Fractions round half to even,
		// and a value beyond about ±9.2e18, e.g. a double of 1e19, overflows.
		try
		{
			//Does the conversion with possible casts from other primitive numeral types to long.
			long value = Convert.ToInt64(data[fieldName]);
			result.Value = value;
			result.State = Succeeded;
			return result;
		}
		catch (FormatException)
		{
			// The format message is shared with the int reader, while the cast and overflow
			// messages are specific to long. Changing the shared template affects both readers.
			SyncTimeHelper.DebugLog(string.Format(Decrypt(IntegerFormatText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (InvalidCastException)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(LongCastText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (OverflowException)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(LongOverflowText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (Exception e)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(UnexpectedErrorText), fieldName, dataRef, e.ToString()));
			result.Value = null;
			result.State = Failed;
			return result;
		}
	}

	/// <summary>
	/// Gets the value from Json payload, which is float.
	/// </summary>
	/// <param name="data">Deserialized Json data.</param>
	/// <param name="dataRef">Reference name to the Json payload, for debugging reasons.</param>
	/// <param name="fieldName">Field name to read value from dictionary.</param>
	/// <param name="required">If set to <c>true</c>, a missing or empty field is logged and reported as failure.</param>
	public static NullableFloatResult GetNullableFloat(Dictionary<string, object> data, string dataRef, string fieldName, bool required)
	{
		var result = new NullableFloatResult();

		if (!data.ContainsKey(fieldName))
		{
			if (required)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(MissingFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			result.Value = null;
			result.State = Succeeded;
			return result;
		}

		if (data[fieldName] == null)
		{
			if (required)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(NullFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			result.Value = null;
			result.State = Succeeded;
			return result;
		}

		// A double outside float range becomes infinity here rather than raising an
		// OverflowException. Doubles also lose precision, e.g. 0.1 is stored as the nearest float.
		// Strings are parsed with the current culture's decimal separator.
		try
		{
			//Does the float conversion with possible casts from other primitive numeral types to float.
			float value = Convert.ToSingle(data[fieldName]);
			result.Value = value;
			result.State = Succeeded;
			return result;
		}
		catch (FormatException)
		{
			// FormatText is shared with the bool reader, so changing it affects both.
			SyncTimeHelper.DebugLog(string.Format(Decrypt(FormatText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (InvalidCastException)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(FloatCastText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (OverflowException)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(FloatOverflowText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (Exception e)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(UnexpectedErrorText), fieldName, dataRef, e.ToString()));
			result.Value = null;
			result.State = Failed;
			return result;
		}
	}

	/// <summary>
	/// Gets the value from Json payload, which is boolean.
	/// </summary>
	/// <param name="data">Deserialized Json data.</param>
	/// <param name="dataRef">Reference name to the Json payload, for debugging reasons.</param>
	/// <param name="fieldName">Field name to read value from dictionary.</param>
	/// <param name="required">If set to <c>true</c>, a missing or empty field is logged and reported as failure.</param>
	public static NullableBoolResult GetNullableBool(Dictionary<string, object> data, string dataRef, string fieldName, bool required)
	{
		var result = new NullableBoolResult();

		if (!data.ContainsKey(fieldName))
		{
			if (required)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(MissingFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			result.Value = null;
			result.State = Succeeded;
			return result;
		}

		if (data[fieldName] == null)
		{
			if (required)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(NullFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			result.Value = null;
			result.State = Succeeded;
			return result;
		}

		// A number gives true when non-zero and false when zero. A string must read "true" or
		// "false", ignoring case and surrounding whitespace, so "1" or "yes" fails with a
		// FormatException.
		try
		{
			bool value = Convert.ToBoolean(data[fieldName]);
			result.Value = value;
			result.State = Succeeded;
			return result;
		}
		catch (FormatException)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(FormatText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (InvalidCastException)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(BoolCastText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (OverflowException)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(BoolOverflowText), fieldName, dataRef, data[fieldName].GetType().Name, data[fieldName]));
			result.Value = null;
			result.State = Failed;
			return result;
		}
		catch (Exception e)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(UnexpectedErrorText), fieldName, dataRef, e.ToString()));
			result.Value = null;
			result.State = Failed;
			return result;
		}
	}

	/// <summary>
	/// Gets the enum value from Json payload. If the field is missing or empty and not required,
	/// the built-in default entry is parsed instead.
	/// </summary>
	/// <param name="data">Deserialized Json data.</param>
	/// <param name="enumType">Enum type to parse the value into.</param>
	/// <param name="dataRef">Reference name to the Json payload, for debugging reasons.</param>
	/// <param name="fieldName">Field name to read value from dictionary.</param>
	/// <param name="required">If set to <c>true</c>, a missing or empty field is logged and reported as failure.</param>
	public static ObjectResult GetEnum(Dictionary<string, object> data, Type enumType, string dataRef, string fieldName, bool required)
	{
		var result = new ObjectResult();

		if (!data.ContainsKey(fieldName))
		{
			if (required)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(MissingFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			// A missing optional field parses the built-in default text against enumType. If that
			// enum has no member matching the text, every missing field reports Failed.
			object[] defaultResult = ConvertToEnum<object[]>(Decrypt(DefaultEnumValueText), enumType, dataRef, fieldName);

			// Index 1 holds the state as a boxed int: Succeeded (1) or Failed (-1). A failed
			// default has already been logged inside ConvertToEnum, so nothing more is logged
			// here.
			if ((int)defaultResult[1] > 0)
			{
				result.Value = defaultResult[0];
				result.State = Succeeded;
				return result;
			}

			result.Value = null;
			result.State = Failed;
			return result;
		}

		// From here the key is known to exist. The required flag only decides what happens when
		// the value is null.
		object value = data[fieldName];

		if (value == null)
		{
			if (required)
			{
				SyncTimeHelper.DebugLog(string.Format(Decrypt(NullFieldText), fieldName, dataRef));
				result.Value = null;
				result.State = Failed;
				return result;
			}

			// A null optional value takes the same built-in default. Any parse failure below is
			// still logged under this field's name.
			value = Decrypt(DefaultEnumValueText);
		}

		object[] convertResult = ConvertToEnum<object[]>(value, enumType, dataRef, fieldName);

		if ((int)convertResult[1] > 0)
		{
			result.Value = convertResult[0];
			result.State = Succeeded;
			return result;
		}

		result.Value = null;
		result.State = Failed;
		return result;
	}

	/// <summary>
	/// Parses the input into the given enum type. Returns the parsed value and the state as a pair.
	/// </summary>
	private static T ConvertToEnum<T>(object input, Type enumType, string dataRef, string fieldName)
	{
		//Value was already parsed in the initial deserialization task -> simply forward it
		if (input.GetType() == enumType)
		{
			// The pair is always an object[], so ChangeType works only when T is object[], and
			// then it returns the array as is. Every caller in this class passes object[]. A value
			// that already has the enum type is forwarded as is, without the IsDefined check
			// below.
			return (T)Convert.ChangeType(new object[] { input, Succeeded }, typeof(T));
		}

		try
		{
			// Matching ignores case, so "Red" and "red" give the same member. A numeric text such
			// as "2" parses to that underlying value whether or not a member has it. A comma list
			// such as "A, B" parses to the combined flags. Both reasons make the IsDefined check
			// below necessary.
			object enumValue = Enum.Parse(enumType, input.ToString(), true);

			// Only a value equal to one declared member passes. A number or flag combination with
			// no matching member is logged and reported as Failed.
			if (Enum.IsDefined(enumType, enumValue))
			{
				return (T)Convert.ChangeType(new object[] { enumValue, Succeeded }, typeof(T));
			}

			SyncTimeHelper.DebugLog(string.Format(Decrypt(EnumUndefinedText), fieldName, dataRef, input.ToString(), enumType.Name));
			return (T)Convert.ChangeType(new object[] { null, Failed }, typeof(T));
		}
		catch (ArgumentException)
		{
			// Enum.Parse throws this for blank text, for a name that matches no member, and when
			// enumType is not an enum.
			SyncTimeHelper.DebugLog(string.Format(Decrypt(EnumArgumentText), fieldName, dataRef, input.ToString(), enumType.Name));
			return (T)Convert.ChangeType(new object[] { null, Failed }, typeof(T));
		}
		catch (OverflowException)
		{
			// Raised when numeric text lies outside the range of the enum's underlying type, e.g.
			// "300" for an enum based on byte.
			SyncTimeHelper.DebugLog(string.Format(Decrypt(EnumOverflowText), fieldName, dataRef, input.GetType().Name, input.ToString()));
			return (T)Convert.ChangeType(new object[] { null, Failed }, typeof(T));
		}
		catch (Exception e)
		{
			SyncTimeHelper.DebugLog(string.Format(Decrypt(UnexpectedErrorText), fieldName, dataRef, e.ToString()));
			return (T)Convert.ChangeType(new object[] { null, Failed }, typeof(T));
		}
	}
}
