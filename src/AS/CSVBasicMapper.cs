/*
 * Concrete, parameterless mapper that adds nothing to CSVMapperBase, for any reference type T.
 */
namespace AS {
    public class CSVBasicMapper<T> : CSVMapperBase<T> where T : class {

        public CSVBasicMapper() {
        }
    }
}
