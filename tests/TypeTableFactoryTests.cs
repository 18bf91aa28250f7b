/*
 * Checks that TypeTableFactory.CreateInstanceByName builds instances from a type name or a table
 * name, returns null for unknown names, and throws for an abstract class.
 */
using System;
using Xunit;

public class TypeTableFactoryTests {
	[Fact]
	public void CreatesClassesByTypeNameAndByTableName() {
		TypeTableFactory factory = new TypeTableFactory();
		Assert.IsType<FenceBlock>(factory.CreateInstanceByName("FenceBlock"));
		// The table's names as they stand there: SlowingBlock's, then the abstract PowerLevelBlock's.
		Assert.IsType<SlowingBlock>(factory.CreateInstanceByName("GjQ3OzMQOSE="));
		// An unknown name gives null rather than an exception.
		Assert.Null(factory.CreateInstanceByName("NoSuchBlock"));
		Exception e = Assert.Throws<Exception>(() => factory.CreateInstanceByName("GjQ3OzMUMSktMTw="));
		Assert.StartsWith("Class 'GjQ3OzMUMSktMTw=' not found! Msg:", e.Message);
	}
}
